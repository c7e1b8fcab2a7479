/*
 * Component that loads a font embedded in the assembly under "res." plus FontFile and exposes the
 * first family of that font. The private font collection is created on the first FontFamily read
 * and kept until FontFile changes or the component is disposed. Either of these releases the
 * collection, so the next read loads the font again.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    class ResourceFont : Component
    {
        System.Drawing.Text.FontCollection fontCollection;
        string fontFile;

        public ResourceFont()
        {
        }

        public ResourceFont(string fontFile)
        {
            this.fontFile = fontFile;
        }

        public string FontFile
        {
            get
            {
                return fontFile;
            }
            set
            {
                fontFile = value;
                // Dropping the cached collection here makes the next FontFamily read load the new
                // file.
                if (fontCollection != null)
                {
                    fontCollection.Dispose();
                    fontCollection = null;
                }
            }
        }

        [Browsable(false)]
        public FontFamily FontFamily
        {
            get
            {
                // A FontFile of null makes Create throw ArgumentNullException on this first read.
                if (fontCollection == null)
                {
                    fontCollection = Create(fontFile);
                }
            
                return fontCollection.Families[0];
            }
        }

        static System.Drawing.Text.FontCollection Create(string familyName)
        {
            if (familyName == null)
            {
                throw new ArgumentNullException("familyName");
            }

            System.Drawing.Text.PrivateFontCollection pvtFontCollection = new System.Drawing.Text.PrivateFontCollection();

            Assembly assy = Assembly.GetExecutingAssembly();
            // The resource name is resolved relative to this type's namespace, so the font must be
            // embedded as res.<name> in that namespace.
            using (Stream fontStream = assy.GetManifestResourceStream(typeof(ResourceFont), "res." + familyName))
            {
                if (fontStream == null)
                {
                    throw new ArgumentException("Font was not found: " + familyName, "familyName");
                }

                // Missing and zero-length resources both end in ArgumentException before any
                // unmanaged memory is allocated.
                int length = (int)fontStream.Length;
                if (length == 0)
                {
                    throw new ArgumentException("Font stream is empty: " + familyName, "familyName");
                }

                // AddMemoryFont reads from unmanaged memory, so the bytes go from the stream into
                // a managed buffer and then into a block from AllocHGlobal.
                IntPtr fontDataPtr = Marshal.AllocHGlobal(length);
                if (fontDataPtr == IntPtr.Zero)
                {
                    throw new ArgumentException("Could not allocate font memory: " + familyName, "familyName");
                }
                try
                {
                    byte[] fontBuffer = new byte[length];
                    fontStream.Read(fontBuffer, 0, length);
                    Marshal.Copy(fontBuffer, 0, fontDataPtr, length);
                    pvtFontCollection.AddMemoryFont(fontDataPtr, length);
                }
                catch
                {
                    // The buffer stays allocated while the collection may use it; it is freed only
                    // when loading fails.
                    Marshal.FreeHGlobal(fontDataPtr);
                    throw;
                }
                fontStream.Close();

            }

            return pvtFontCollection;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && fontCollection != null)
            {
                // Disposing the component also releases the loaded collection, and clearing the
                // field keeps a later read from using the disposed one.
                fontCollection.Dispose();
                fontCollection = null;
            }
            base.Dispose(disposing);
        }
    }
}
