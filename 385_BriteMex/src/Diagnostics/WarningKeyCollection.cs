/*
 * Keeps a set of string keys in a binary file under the user's application data folder. Callers
 * reach a shared instance through Instance, then query or edit it. Edits are written back only
 * when that instance is disposed or finalized with pending changes. Because the cache is a weak
 * reference, a new instance, reloaded from disk, replaces one that was collected or disposed. Load
 * and Save lock on the type so their file access does not overlap.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Specialized;
using System.Windows;

namespace BriteMex.Diagnostics
{
    internal class WarningKeyCollection : IDisposable
    {
        private static readonly string DefaultPrivatePath = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), jalvetroPath);
        
        private static readonly string fileName = System.IO.Path.Combine(DefaultPrivatePath, "warningdialog.bin");

        private readonly StringCollection Keys;
        
        private static WeakReference keysWeakRef;
        private const string jalvetroPath = "Jaltatec";

        private WarningKeyCollection()
        {
      
            try
            {
            
                // If the file is missing or unreadable, or its count is negative, Load throws and
                // the collection starts empty instead.
                Keys = Load();
            }
            catch
            {
                Keys = new StringCollection();
            }

        }

        public static WarningKeyCollection Instance
        {

            get
            {
                WarningKeyCollection keysWeak;
                
                // Check if there is a reference in memory to use
                
                if (keysWeakRef == null || (keysWeak = keysWeakRef.Target as WarningKeyCollection) == null || keysWeak.disposed)
                {
                    keysWeak = new WarningKeyCollection();
                    
                    // Cache the new item in memory using a weak reference as good practice
                    
                    keysWeakRef = new WeakReference(keysWeak);
                }
                
                return keysWeak;
            }
        }

        private static StringCollection Load()
        {
            
            StringCollection input;
            
            lock(typeof(WarningKeyCollection)) 
            {
                using (Stream inputFile = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (BinaryReader reader = new BinaryReader(inputFile))
                {
                    // The file holds a 32-bit count followed by that many length-prefixed strings,
                    // the same layout that Save writes.
                    int count = reader.ReadInt32();
                    if (count < 0)
                    {
                        throw new InvalidDataException();
                    }
                    input = new StringCollection();
                    for (int i = 0; i < count; i++)
                    {
                        input.Add(reader.ReadString());
                    }
                }
            }
            return input;
        }

        private static void Save(StringCollection collection)
        {
            lock(typeof(WarningKeyCollection)) 
            {
                Directory.CreateDirectory(DefaultPrivatePath);
                // FileMode.Create truncates any existing file, so the whole collection is
                // rewritten on each save.
                using (Stream outputFile = new FileStream(fileName, FileMode.Create))
                using (BinaryWriter writer = new BinaryWriter(outputFile))
                {
                    writer.Write(collection.Count);
                    foreach (string key in collection)
                    {
                        // Null keys are written as empty strings and come back as empty strings
                        // after a reload.
                        writer.Write(key ?? string.Empty);
                    }
                }
            }
        }

        internal void Add(string key)
        {

            Keys.Add(key);
            dirty = true;
        }

        internal void Remove(string key)
        {
            int index = -1;
            // Add accepts duplicates, so this loop removes every copy of the key, not just the
            // first.
            while ((index = Keys.IndexOf(key)) >= 0)
            {
                Keys.RemoveAt(index);
            }

            dirty = true;
        }

        public void Clear()
        {
      
            Keys.Clear();
            dirty = true;
        }

        internal bool Contains(string key)
        {
        
            return Keys.Contains(key);
        }


        private bool disposed;
        private bool dirty;

        public void Dispose()
        {
      
            if (!this.disposed)
            {
                this.disposed = true;
                // An unchanged collection skips the write, and setting disposed first limits
                // saving to once per instance.
                if (dirty)
                {
                    Save(Keys);
                }
            }
            GC.SuppressFinalize(this);
        }

        ~WarningKeyCollection()
        {
      
            // If Dispose was never called, the finalizer still saves pending changes.
            this.Dispose();
        }
    }
}
