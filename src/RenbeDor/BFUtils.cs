/*
 * Utils packs numbers and strings into big-endian bytes and reads them back. The get methods take
 * the most significant byte first, and the toBytes overloads produce the same order. A string
 * becomes a 2-byte length header followed by its UTF-8 bytes. Other helpers give the current time
 * in milliseconds, word-wrap a GUIText, format device info, and load an NGUI prefab.
 */
using System;
using UnityEngine;
using System.Text;

namespace RenbeDor
{
	public class Utils
	{
		/// <summary>
		/// Big-endian, the reverse of toBytes(long): the upper four bytes form the high half.
		/// </summary>
		public static long getLong(byte a0, byte a1, byte a2, byte a3, byte a4, byte a5, byte a6, byte a7)
		{
			long ret = ((long)a0 << 56) | ((long)a1 << 48) | ((long)a2 << 40) | ((long)a3 << 32) |
			((long)a4 << 24) | ((long)a5 << 16) | ((long)a6 << 8) | (a7);
			return ret;
		}
		
		public static int getInt(byte a0, byte a1, byte a2, byte a3)
		{
			// Example: getInt(0, 0, 1, 2) = 258. A first byte of 0x80 or higher gives a negative
			// result.
			int ret = (a0 << 24) | (a1 << 16) | (a2 << 8) | (a3);
			return ret;
		}
		
		public static short getShort(byte a0, byte a1)
		{
			// Example: getShort(0xFF, 0xFF) = -1 after the cast.
			short ret = (short)((a0 << 8) | (a1));
			return ret;
		}

		public static byte[] toBytes(int a)
		{
			int size = 4;
			byte[] ret = new byte[size];
			
	        for (int i = 0; i < size; i++) 
	        {
	            // Each byte is shifted down from its place and masked to 8 bits. toBytes(258)
	            // gives {0, 0, 1, 2}, and negative inputs work because of the mask.
	            ret[i] = (byte) ((a >> 8 * (size - 1 - i)) & 0xff);
	        }	
			
			return ret;
		}

		public static byte[] toBytes(long a)
		{
			int size = 8;
			byte[] ret = new byte[size];
			
	        for (int i = 0; i < size; i++) 
	        {
	            ret[i] = (byte) ((a >> 8 * (size - 1 - i)) & 0xff);
	        }	
			
			return ret;
		}

		public static byte[] toBytes(short a)
		{
			int size = 2;
			byte[] ret = new byte[size];
			
	        for (int i = 0; i < size; i++) 
	        {
	            ret[i] = (byte) ((a >> 8 * (size - 1 - i)) & 0xff);
	        }	
			
			return ret;
		}

		public static byte[] toBytes(string str)
		{
			byte[] utf8 = Encoding.UTF8.GetBytes(str);
			// Example: "Hi" gives {0, 2, 'H', 'i'}. The header counts UTF-8 bytes, not characters,
			// and keeps only the low 16 bits of that count.
			byte[] ret = new byte[utf8.Length + 2];
			
			byte[] header = toBytes((short)utf8.Length);
			
			// Because of big endian
			ret[0] = header[0];
			ret[1] = header[1];
			
			for(int i = 0; i < utf8.Length; i++)
			{
				ret[2+i] = utf8[i];
			}
			
			return ret;
		}
		
		public static long getCurTime()
		{
			// Ticks are 100 ns units, so dividing by 10000 gives milliseconds, counted on local
			// time.
			return System.DateTime.Now.Ticks / 10000;
		}

		/// <summary>
		/// Rebuilds the text one space-separated word at a time. Each word is measured after it is
		/// appended, and when the rendered width passes the given width, that word moves onto a new
		/// line.
		/// </summary>
		public static void DrawText(GameObject textObject, Vector3 position, int width) 
		{
			GUIText guiText = textObject.GetComponent<GUIText>();
			
			string[] words = guiText.text.Split(' ');
			
			string newString = string.Empty;
			
			Rect bounds = new Rect();
			
			for (int i = 0; i < words.Length; i++) 
			{
				guiText.text = newString + words[i].Trim() + " ";
				
				bounds = guiText.GetScreenRect();
				
				if (bounds.width > width) 
				{
					// A word that is too wide on its own still gets its own line. If it is the
					// first word, the text starts with a newline.
					newString = newString + '\n' + words[i].Trim() + " ";
				} 
				else 
				{
					newString = guiText.text;
				}
			}
			
			guiText.text = newString;
			
			textObject.transform.position = position;
		}

		public static string GetSystemInfo()
		{
			return string.Format(
				"deviceModel:{0}, deviceName:{1}, deviceType:{2}, operatingSystem:{3}, systemMemorySize:{4}",
				SystemInfo.deviceModel,
				SystemInfo.deviceName,
				SystemInfo.deviceType,
				SystemInfo.operatingSystem,
				SystemInfo.systemMemorySize
			);
		} 

		/// <summary>
		/// Unlike BFUIUtils.LoadPrefab, this leaves cameras alone. Without a UIRoot, the object
		/// stays unparented at 0.01 scale; in both cases it ends up inactive.
		/// </summary>
		public static void LoadNGUIPrefab<T>(ref T component, string path) where T:MonoBehaviour
		{
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(path));
			
			component = go.GetComponent<T>();

            UIRoot root = GameObject.FindObjectOfType<UIRoot>();

            if (root == null)
            {
				go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                go.SetActive(false);
                return;
            }
            
            component.gameObject.transform.parent = root.gameObject.transform;
            component.gameObject.transform.localScale = Vector3.one;
			
			component.gameObject.SetActive(false);
		}
	}
}
