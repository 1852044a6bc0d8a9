/*
 * Checks that a read fills the buffer from the current position and that setting the position
 * moves where the next read starts.
 */
using Xunit;

public class LeanAudioStreamTests
{
    [Fact]
    public void ReadsFromPositionAndSeeks()
    {
        var stream = new LeanAudioStream(new[] { 1f, 2f, 3f, 4f });
        var data = new float[2];
        stream.OnAudioRead(data);
        Assert.Equal(new[] { 1f, 2f }, data);
        stream.OnAudioSetPosition(1);
        stream.OnAudioRead(data);
        Assert.Equal(new[] { 2f, 3f }, data);
        // The read after seeking to index 1 consumes two samples, so the position ends at 3.
        Assert.Equal(3, stream.position);
    }
}
