/*
 * Formats timestamped log lines and writes them as UTF-8 to every FileStream registered through
 * addWriter, also echoing them to the console when Verbose is set; the writer list is guarded by
 * locking it.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

namespace NET_Traffic_API.Communication
{
	/// <summary>
	/// Logs messages to a file.
	/// </summary>
	public class Log
	{

		public static bool LogEnabled = true;
		public static bool LogInfo = true;
		public static bool Verbose = true;
		public static ArrayList writers = new ArrayList();

		public static void Write(string component, string message, bool error)
		{
			// Errors are written even when LogInfo is off, while turning LogEnabled off suppresses
			// everything.
			if(!LogEnabled || (!error && !LogInfo))
				return;

			string c = "[" + DateTime.Now.ToShortTimeString() + "] ";
			if(error)
				c += "ERROR " + component + ": " + message;
			else if(LogInfo)
				c += "INFO " + component + ": " + message;
			c += "\n";

			UTF8Encoding encoding = new UTF8Encoding();
			byte[] buf = encoding.GetBytes(c);
			// This is the same lock as in addWriter and removeWriter, so the list cannot change
			// during the loop.
			lock(writers){
				foreach(FileStream writer in writers){
					writer.Write(buf, 0, buf.Length);
				}
			}
			if(Verbose){
				Console.Write(c);
			}
		}

		public static void addWriter(FileStream writer){
			lock(writers){
				writers.Add(writer);
			}
		}

		public static void removeWriter(FileStream writer){
			lock(writers){
				writers.Remove(writer);
			}
		}

	} //-------------------- 	CLASS : Log END ----------------------------
}
