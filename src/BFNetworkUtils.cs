/*
 * Static helpers; DownloadImage is a coroutine that fetches a URL with WWW and yields one frame at
 * a time until the request finishes, then assigns the result to a UITexture.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.IO;

public class BFNetworkUtils : MonoBehaviour
{
    public static void SaveImageToResources(string imgPath, byte[] pngByte)
    {

    }

    public static Texture2D LoadImageFromResouces(string filePath)
    {
 
        return null;
    }

    public static string HashFile(string filePath)
    {
        return string.Empty;
    }

    public static string HashFile(FileStream stream)
    {
        return string.Empty;
    }

    public static string HashString(string inputString)
    {
        return string.Empty;
    }

    public static IEnumerator DownloadImage(UITexture attachTexture, string url)
    {
        WWW www = new WWW(url);
    
        // This must run through StartCoroutine, because the wait is done by yielding.
        while (!www.isDone)
        {
            yield return null;
        }
    
        // A texture that was set while the download ran is kept, and the downloaded one is
        // dropped.
        if (attachTexture.mainTexture == null)
        {
            Texture2D texture = www.texture;
            
            Shader shader = Shader.Find("Unlit/Transparent Colored");
            
            // The shader is only checked for; it is not assigned to the texture.
            if (shader != null)
            {
                attachTexture.mainTexture = texture;
            }
        }
    }

}
