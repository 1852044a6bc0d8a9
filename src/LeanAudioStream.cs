/*
 * Holds a float sample array and a read cursor; OnAudioRead copies consecutive samples into the
 * given buffer from the cursor, and OnAudioSetPosition moves the cursor.
 */
using UnityEngine;

public class LeanAudioStream
{
    public int position;
    public AudioClip audioClip;
    public float[] audioArr;

    public LeanAudioStream(float[] audioArr)
    {
        this.audioArr = audioArr;
    }

    public void OnAudioRead(float[] data)
    {
        for (var i = 0; i < data.Length; ++i)
        {
            data[i] = audioArr[position];
            position++;
        }
    }

    public void OnAudioSetPosition(int newPosition)
    {
        position = newPosition;
    }
}
