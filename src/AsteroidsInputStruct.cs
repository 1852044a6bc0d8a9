/// <summary>
/// Holds which of the four direction inputs are currently held; the constructor sets all four to
/// one value.
/// </summary>
public struct AsteroidsInputStruct
{
    public bool UpInput;
    public bool LeftInput;
    public bool DownInput;
    public bool RightInput;

    public AsteroidsInputStruct(bool defaultValue)
    {
        UpInput = defaultValue;
        LeftInput = defaultValue;
        DownInput = defaultValue;
        RightInput = defaultValue;
    }
}
