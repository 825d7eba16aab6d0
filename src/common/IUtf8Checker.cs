namespace ZallaRia.common
{
    using System.IO;

    /// <summary>
    /// UTF-8 validation of a file or a stream, as Utf8Checker does it.
    /// </summary>
    public interface IUtf8Checker
    {
        bool Check(string fileName);

        bool IsUtf8(Stream stream);
    }
}
