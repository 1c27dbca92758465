/*
 * Parses the one file argument as a SyncDownResponse, prints it as JSON, then overwrites the file
 * with the message re-encoded.
 */
using System;
using System.IO;
using Google.Protobuf;
using Vault;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: Example <file>");
    return 1;
}

var message = SyncDownResponse.Parser.ParseFrom(File.ReadAllBytes(args[0]));
Console.WriteLine(JsonFormatter.Default.Format(message));
File.WriteAllBytes(args[0], message.ToByteArray());
return 0;
