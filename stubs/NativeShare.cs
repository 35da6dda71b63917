// A plain stand-in for the NativeShare plug-in, not the phone's share sheet (this machine has none): Share records
// what it was given in lastShared, for the host and the tests, and logs it.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public static NativeShare lastShared;
    public readonly List<string> files = new List<string>();
    public string subject, text;

    public NativeShare AddFile(string filePath)
    {
        files.Add(filePath);
        return this;
    }
    public NativeShare SetSubject(string subject)
    {
        this.subject = subject;
        return this;
    }
    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }
    public void Share()
    {
        lastShared = this;
        Debug.Log("Shared \"" + subject + "\": " + text.Replace("\n", " ") + " [" + string.Join(", ", files) + "]");
    }
}
