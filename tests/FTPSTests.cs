// Runs against the vsftpd server that server/start.sh starts on localhost:990.
using System.IO;
using FTPS_For_Nav_DLL;
using Xunit;

/// <summary>
/// Drives FTPS against a live server on localhost, with Connected opening a session with fixed
/// credentials and LocalFile writing temp files to send. The tests pin down the return conventions:
/// transfers and deletes give an empty string on success and a message otherwise, and Connect,
/// Disconnect and ListFiles give a bool. Every job before Connect or after Disconnect refuses with
/// the NotConnected text.
/// </summary>
public class FTPSTests
{
    const string NotConnected = "Your are not currently connected to the server";

    /// <summary>
    /// Asserting here makes a failed login stop the test at once, instead of showing up later as
    /// NotConnected messages.
    /// </summary>
    static FTPS Connected()
    {
        var ftps = new FTPS();
        Assert.True(ftps.Connect("localhost", "ftpuser", "ftppass"));
        return ftps;
    }

    static string LocalFile(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void Disconnect_EndsTheSession()
    {
        var ftps = Connected();
        Assert.True(ftps.Disconnect());
        // A second Disconnect gives false, which shows the first one ended the session state.
        Assert.False(ftps.Disconnect());
        Assert.Equal(NotConnected, ftps.UploadFile(LocalFile("x"), "x.txt"));
    }

    /// <summary>
    /// The second case keeps the right password but connects by address, so, as the test name says,
    /// only a certificate name mismatch can make it fail.
    /// </summary>
    [Theory]
    [InlineData("localhost", "wrong")]
    [InlineData("127.0.0.1", "ftppass")]
    public void Connect_FailsOnWrongPasswordOrCertificateName(string host, string password)
    {
        Assert.False(new FTPS().Connect(host, "ftpuser", password));
    }

    [Fact]
    public void Upload_ThenDownload_GivesTheSameBytes()
    {
        var ftps = Connected();
        Assert.Equal("", ftps.UploadFile(LocalFile("same bytes"), "transfer.txt"));
        string copy = Path.GetTempFileName();
        Assert.Equal("", ftps.DownloadFile("transfer.txt", copy));
        Assert.Equal("same bytes", File.ReadAllText(copy));
    }

    [Fact]
    public void ListFiles_SplitsFilesAndFolders()
    {
        var ftps = Connected();
        // The upload creates the missing listed/sub folder on the server, because the stub asks
        // FluentFTP to create remote directories.
        Assert.Equal("", ftps.UploadFile(LocalFile("a"), "listed/a.txt"));
        Assert.Equal("", ftps.UploadFile(LocalFile("b"), "listed/sub/b.txt"));
        Assert.True(ftps.ListFiles("listed"));
        Assert.Equal("a.txt", ftps.GetNextFile());
        Assert.Equal("", ftps.GetNextFile());
        Assert.Equal("sub", ftps.GetNextFolder());
        Assert.Equal("", ftps.GetNextFolder());
    }

    [Fact]
    public void Deletefile_RemovesTheFile()
    {
        var ftps = Connected();
        Assert.Equal("", ftps.UploadFile(LocalFile("d"), "deleted/d.txt"));
        Assert.Equal("", ftps.Deletefile("deleted/d.txt"));
        Assert.True(ftps.ListFiles("deleted"));
        Assert.Equal("", ftps.GetNextFile());
    }

    [Fact]
    public void Transfers_OfAMissingFile_GiveAMessage()
    {
        var ftps = Connected();
        Assert.NotEqual("", ftps.UploadFile("/nonexistent/file.txt", "missing.txt"));
        Assert.NotEqual("", ftps.DownloadFile("missing.txt", Path.GetTempFileName()));
        Assert.NotEqual("", ftps.Deletefile("missing.txt"));
    }

    [Fact]
    public void Jobs_BeforeConnect_Refuse()
    {
        var ftps = new FTPS();
        Assert.False(ftps.Disconnect());
        Assert.Equal(NotConnected, ftps.UploadFile(LocalFile("x"), "x.txt"));
        Assert.Equal(NotConnected, ftps.DownloadFile("x.txt", "x.txt"));
        Assert.Equal(NotConnected, ftps.Deletefile("x.txt"));
        Assert.False(ftps.ListFiles("."));
    }
}
