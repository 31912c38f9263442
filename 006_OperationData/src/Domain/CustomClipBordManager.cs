/*
 * Holds one process-wide key-to-object store reached through GetInstance; the private constructor
 * prevents other instances. Add stores or replaces entries, Get and ContainsData read them, and
 * ClipBoardChanged tells listeners when a key appears.
 */
using System;
using System.Collections.Generic;

namespace OperationData.Domain
{
    public class CustomClipBordManager
    {
        static CustomClipBordManager clipBord = new CustomClipBordManager();

        Dictionary<string, object> objDictionary = new Dictionary<string, object>();

        public event Action ClipBoardChanged;

        CustomClipBordManager() { }

        public static CustomClipBordManager GetInstance()
        {
            return clipBord;
        }

        public void Add(string key, object obj)
        {
            // Replacing the value under an existing key returns early, so ClipBoardChanged is
            // raised only when a key is added for the first time.
            if(objDictionary.ContainsKey(key)==true)
            {
                objDictionary[key] = obj;
                return;
            }
            objDictionary.Add(key, obj);
            ClipBoardChanged?.Invoke();
        }

        public object Get(string key)
        {
            // A missing key and a key stored with null both give null here; ContainsData returns
            // false for both.
            if (objDictionary.ContainsKey(key) == false) return null;
            return objDictionary[key];
        }

        public bool ContainsData(string key)
        {
            if (objDictionary.ContainsKey(key) == false) return false;
            return objDictionary[key] != null;

        }

    }
}
