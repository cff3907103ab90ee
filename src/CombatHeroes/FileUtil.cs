/*
 * Reads and writes whole text files by path through static helpers that catch any exception and
 * print its message to the console. A failed read returns an empty string. A write replaces the
 * file's text with the given string plus a line terminator, so writing "abc" and reading it back
 * gives "abc" followed by a newline.
 */
using UnityEngine;
using System;
using System.IO;

namespace CombatHeroes
{
    public class FileUtil
    {
        public FileUtil()
        {

        }

        /// <summary>
        /// An unreadable file and an empty file both come back as string.Empty, so callers cannot
        /// tell them apart from the result.
        /// </summary>
        public static string ReadTextFile(string pFilePath)
        {
            try
            {
                using (StreamReader lSR = new StreamReader(pFilePath))
                {
                    string lContents = lSR.ReadToEnd();
                    lSR.Close();

                    return lContents;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("The file could not be read:");
                System.Console.WriteLine(e.Message);
            }

            return string.Empty;
        }

        public static void WriteTextFile(string pFilePath, string pTextContents)
        {
            try
            {
                // This constructor overwrites an existing file rather than appending, and it
                // creates the file if it does not exist.
                using (StreamWriter lSW = new StreamWriter(pFilePath))
                {
                    lSW.WriteLine(pTextContents);
                    lSW.Close();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("The file could not be write:");
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
