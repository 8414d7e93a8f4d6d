/*
 * Decides where user files live: a string value under a fixed registry key in HKEY_LOCAL_MACHINE
 * overrides the default, which is a fixed subfolder of the user's Documents. UserDirectoryFolder
 * reads the override and falls back to the default when it is absent or cannot be read.
 * SetUserDirectory writes the value, creating the key if needed, and SetUserDirectoryDefault
 * deletes it. IsUserDirectoryOverridden reports whether the value is present.
 */
using System;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace IxlaNex
{
    public class UserDirectory
    {
        const string PATH = @"SOFTWARE\Brightfield Studio\Stickman\ComputerLab";
        const string KEY = "UserDir";

        private static string GetRegistryUserDirectory()
        {
            string path = PATH;
            string key = KEY;
            // The key is opened read-only. A missing key means there is no override.
            RegistryKey r = Registry.LocalMachine.OpenSubKey(path, false);
            if (r == null) return null;

            // The names are checked first because GetValue returns null for a missing name, and
            // calling ToString on that null would throw.
            string[] names = r.GetValueNames();

            bool exist = false;
            foreach (string i in names)
            {
                if (i == key)
                {
                    exist = true;
                    break;
                }
            }

            if (!exist)
                return null;
            else
            {
                // ToString turns whatever type is stored into the returned path.
                String s = r.GetValue(key).ToString();
                return s;
            }
        }

        private static void DeleteRegistryUserDirectory()
        {
            string path = PATH;
            string key = KEY;
            RegistryKey r = Registry.LocalMachine.OpenSubKey(path, true);
            // Writing needs the key opened writable, so it is created first if missing. Registry
            // exceptions are not caught here and reach the caller.
            if (r == null) r = Registry.LocalMachine.CreateSubKey(path);
            r = Registry.LocalMachine.OpenSubKey(path, true);

            String[] names = r.GetValueNames();

            bool exist = false;
            foreach (string i in names)
            {
                if (i == key)
                {
                    exist = true;
                    break;
                }
            }

            // The value is deleted only when present, because DeleteValue throws for a missing
            // name.
            if (exist)
                r.DeleteValue(key);
        }

        private static void SetRegistryUserDirectory(string val)
        {
            string path = PATH;
            string key = KEY;
            RegistryKey r = Registry.LocalMachine.OpenSubKey(path, true);
            if (r == null) r = Registry.LocalMachine.CreateSubKey(path);
            r = Registry.LocalMachine.OpenSubKey(path, true);
            
            String[] names = r.GetValueNames();

            // The value is stored as a string. UserDirectoryFolder later returns it exactly as
            // given, without checking that the folder exists.
            r.SetValue(key, val);
        }

        public static bool IsUserDirectoryOverridden()
        {
            // Unlike UserDirectoryFolder, this does not catch registry errors.
            return (GetRegistryUserDirectory() != null);
        }

        public static string UserDirectoryFolder()
        {
            // Any failure reading the registry falls back to the default folder instead of
            // throwing.
            try
            {
                string path = GetRegistryUserDirectory();
                if (path == null)
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\stickman";
                else
                    return path;
            }
            catch
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\stickman";
            }
        }

        public static void SetUserDirectory(string path)
        {
            SetRegistryUserDirectory(path);
        }

        public static void SetUserDirectoryDefault()
        {
            DeleteRegistryUserDirectory();
        }
    }
}
