/*
 * Saves and loads plain text files named name + ".txt" in Application.persistentDataPath. The two
 * WriteString overloads write either one line or one line per list entry. Each overload overwrites
 * or appends according to the append flag. ReadString returns the whole file as one string.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HandleTextFile
{
    public static void WriteString(string name, string text, bool append)
    {
        Debug.Log("Data path: " + GetPathBasedOnOS());
        string path = GetPathBasedOnOS() + name + ".txt";

        // With append false an existing file is truncated, and with true the text goes at its end;
        // in both cases the file is created if it does not exist.
        StreamWriter writer = new StreamWriter(path, append);

        writer.WriteLine(text);
        writer.Close();

    }

    public static void WriteString(string name, List<string>text, bool append)
    {
        Debug.Log("Data path: " + GetPathBasedOnOS());
        string path = GetPathBasedOnOS() + name + ".txt";

        StreamWriter writer = new StreamWriter(path, append);

        // Each entry becomes its own line, so a list of 3 strings gives 3 lines, each ending in a
        // newline.
        for(int i = 0; i < text.Count; i++)
        {
            writer.WriteLine(text[i]);
        }
        writer.Close();

    }

    public static string ReadString(string name)
    {
        Debug.Log("Data path: " + GetPathBasedOnOS());

        try
        {
            string path = GetPathBasedOnOS() + name + ".txt";

            StreamReader reader = new StreamReader(path);
            string text = reader.ReadToEnd();
            reader.Close();

            return text;
        }
        catch (IOException)
        {
            return string.Empty;
        }
    }

    //This method chooses the right save path on different platforms
    static string GetPathBasedOnOS()
    {
        // Every branch returns the same folder with a trailing slash, so the file name can be
        // appended directly.
        if (Application.isEditor)
        {
            return Application.persistentDataPath + "/";
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return Application.persistentDataPath + "/";
        }


        if (Application.isMobilePlatform || Application.isConsolePlatform)
        {
            return Application.persistentDataPath + "/";
        }

        return Application.persistentDataPath + "/";
    }
}
