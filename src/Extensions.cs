/*
 * Small extension helpers for directory size, string checks and finding the active toggle in a
 * group.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public static class Extensions
{
    /// <summary>
    /// Sums the byte lengths of every file in the whole directory tree and returns kilobytes: files
    /// of 1024, 2048 and 512 bytes give 3584 / 1024 = 3.5.
    /// </summary>
    public static float DirectorySize(this DirectoryInfo dirInfo)
    {
        long size = 0;
        FileInfo[] fiArr = dirInfo.GetFiles("*.*",SearchOption.AllDirectories);
        foreach (var fi in fiArr)
        {
            size += fi.Length;
        }
        return size/1024f;
    }
    
    public static bool IsNullOrEmpty(this string str)
    {
        return string.IsNullOrEmpty(str);
    }
    
    public static bool IsEmail(this string str)
    {
        return Regex.IsMatch(str, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
               @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
    }

    public static Toggle GetActive(this ToggleGroup aGroup)
    {
        // Returns the first active toggle, or null when none is on.
        return aGroup.ActiveToggles().FirstOrDefault();
    }
}
