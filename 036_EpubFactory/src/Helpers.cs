using System.IO;
using UnityEngine;

/// <summary>Writes bytes to a file, making its folder first (036's video cache).</summary>
public static class ByteHelper
{
    public static void WriteByteToFile(byte[] content, string path)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllBytes(path, content);
    }
}

/// <summary>Turns a 3D model of a page slowly about the vertical axis (036's model element).</summary>
public class TestRotate : MonoBehaviour
{
    public float speed = 30f;

    void Update()
    {
        transform.Rotate(0, speed * Time.deltaTime, 0, Space.World);
    }
}
