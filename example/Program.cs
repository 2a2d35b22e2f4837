// Does the host application's part: example HOST USER PASSWORD
using System;
using System.IO;
using FTPS_For_Nav_DLL;

// Exercises FTPS once with HOST, USER and PASSWORD from the command line: it uploads a temp file,
// lists the current folder, downloads and deletes the file, then disconnects and prints each
// result, and its loops stop at an empty name.
var ftps = new FTPS();
Console.WriteLine("Connect: " + ftps.Connect(args[0], args[1], args[2]));
string local = Path.GetTempFileName();
File.WriteAllText(local, "hello");
Console.WriteLine("Upload: \"" + ftps.UploadFile(local, "example.txt") + "\"");
Console.WriteLine("ListFiles: " + ftps.ListFiles("."));
for (string name; (name = ftps.GetNextFile()) != "";) Console.WriteLine("  file " + name);
for (string name; (name = ftps.GetNextFolder()) != "";) Console.WriteLine("  folder " + name);
Console.WriteLine("Download: \"" + ftps.DownloadFile("example.txt", local + ".copy") + "\"");
Console.WriteLine("Delete: \"" + ftps.Deletefile("example.txt") + "\"");
Console.WriteLine("Disconnect: " + ftps.Disconnect());
