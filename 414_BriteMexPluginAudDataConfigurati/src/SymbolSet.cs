/*
 * Loads and saves the symbol appearance dictionary as XML. The static constructor fixes the
 * default file path and builds the XmlSerializer on a thread-pool thread. The Serializer property
 * blocks on a ManualResetEvent until that serializer exists. LoadFromFile reads the current
 * format, and when the serializer rejects the older format's root element it retries through
 * LoadOldFormatFromFile; both loaders add a fallback HashInHashWhiteLeft entry when the file lacks
 * one. Serializer calls run under a lock on the SymbolSet type, and failures are rethrown as
 * WarningException.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using BriteMex.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
  public static class SymbolSet
  {
    static readonly string fileName;
    /// <summary>
    /// Starts unset and is set once after _serializer is assigned, never reset, so later waits
    /// return immediately.
    /// </summary>
    static readonly ManualResetEvent serializerCreated = new ManualResetEvent(false);
    static XmlSerializer _serializer;
    
    static SymbolSet()
    {
      fileName = Path.Combine(SymbolAppearance.SymbolPath, "ansi.xml");
      // Constructing an XmlSerializer can be slow, so it is done off the thread that triggers type
      // initialization.
      ThreadPool.QueueUserWorkItem(delegate(object data)
      {
        _serializer = new XmlSerializer(typeof(SymbolCollection));
        serializerCreated.Set();
        OdsTrace.Instance.WriteVerbose("Created symbolset serializer");
      });
    }

    static XmlSerializer Serializer
    {
      get
      {
        serializerCreated.WaitOne();
        return _serializer;
      }
    }

    public static SymbolDictionary LoadFromDefaultFile()
    {
      return LoadFromFile(fileName);
    }

    /// <summary>
    /// Load the symbols used by AUD or one of its plugins from a file in the old format.
    /// </summary>
    static SymbolDictionary LoadOldFormatFromFile(string fileNameParam)
    {
      try
      {
        // The old format uses its own serializer, built on each call, for an array of
        // SymbolAppearance1 in the old XML namespace.
        XmlSerializer lSerializer = new XmlSerializer(typeof(SymbolAppearance1[]), "urn:schemas-jaldera-com:aud");

        OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
        SymbolDictionary lSymbolDictionary = new SymbolDictionary();
        SymbolAppearance1[] lSymbolAppArray;
        using (FileStream lFileStream = new FileStream(fileNameParam, FileMode.Open, FileAccess.Read))
        {
          int lStartTime = Environment.TickCount;
          // Only the deserialize call is locked; opening the file and the timing trace run outside
          // the lock.
          lock (typeof(SymbolSet))
          {
            lSymbolAppArray = (SymbolAppearance1[])lSerializer.Deserialize(lFileStream);
          }
          int lElapsedTime = Environment.TickCount - lStartTime;

          OdsTrace.Instance.WriteInfo("Deserialization took " + lElapsedTime.ToString(CultureInfo.InvariantCulture) + "ms");
        }

        foreach (SymbolAppearance1 lAppearance in lSymbolAppArray)
        {
          lSymbolDictionary.Add(lAppearance.Symbols, new SymbolAppearance(lAppearance));
        }

        // Guarantees an entry for HashInHashWhiteLeft, mapped to Unsupported.emf with a solid
        // line, so lookups of that key succeed after any successful load.
        if (!lSymbolDictionary.ContainsKey(Symbols.HashInHashWhiteLeft))
        {
          SymbolAppearance lAppearance = new SymbolAppearance(Symbols.HashInHashWhiteLeft, "Unsupported.emf", DashStyle.Solid);
          lSymbolDictionary.Add(lAppearance.Symbols, lAppearance);
        }

        return lSymbolDictionary;
      }
      catch (Exception lE)
      {
        // The cause attached is the caught exception's inner exception, not the caught exception
        // itself.
        throw new WarningException(string.Format(CultureInfo.InvariantCulture,
          StringResource.SymbolLoadErrorFormat, fileNameParam), lE.InnerException);
      }
    }

    /// <summary>
    /// Load the symbols used by AUD or one of its plugins. Should only be invoked by
    /// applications owning those symbols.
    /// </summary>
    public static SymbolDictionary LoadFromFile(string fileNameParam)
    {
      try
      {
        SymbolCollection lSymbolCollection;
        using (FileStream lFileStream = new FileStream(fileNameParam, FileMode.Open, FileAccess.Read))
        {
          int lStartTime = Environment.TickCount;
          lock (typeof(SymbolSet))
          {
            lSymbolCollection = (SymbolCollection)Serializer.Deserialize(lFileStream);
          }
          int lElapsedTime = Environment.TickCount - lStartTime;

          OdsTrace.Instance.WriteInfo("Deserialization took " + lElapsedTime.ToString(CultureInfo.InvariantCulture) + "ms");
        }

        SymbolDictionary lSymbolDictionary = lSymbolCollection.Symbols;

        if (!lSymbolDictionary.ContainsKey(Symbols.HashInHashWhiteLeft))
        {
          SymbolAppearance lAppearance = new SymbolAppearance(Symbols.HashInHashWhiteLeft, "Unsupported.emf", DashStyle.Solid);
          lSymbolDictionary.Add(lAppearance.Symbols, lAppearance);
        }

        return lSymbolDictionary;
      }
      catch (Exception lE)
      {
        string lSymbolLoadErrorFormat = string.Format(CultureInfo.InvariantCulture,
          StringResource.SymbolLoadErrorFormat, fileNameParam);
        string lErrorMessage = lE.Message;
        string lLastErrorMessage = lSymbolLoadErrorFormat + ". The original exception message is: " + lErrorMessage;
        // XmlSerializer reports an unexpected root element through an inner exception whose
        // message quotes that element, so an old-format file is detected here and reread; failures
        // of that retry surface as its own WarningException.
        if (lE.InnerException != null && lE.InnerException.Message.Contains("<ArrayOfAppearance xmlns='urn:schemas-jaldera-com:aud'>"))
        {
          return LoadOldFormatFromFile(fileNameParam);
        }
        else
        {
          // Here the message also includes the caught exception's message.
          throw new WarningException(lLastErrorMessage, lE.InnerException);
        }
      }
    }
    /// <summary>
    /// Save the Aud symbol dictionary.
    /// Should only be invoked by applications owning those symbols.
    /// </summary>
    public static void SaveToFile(string fileNameParam, SymbolDictionary symbolDictionary)
    {
      try
      {
        SymbolCollection lSymbolCollection = new SymbolCollection(symbolDictionary);

        // FileMode.Create truncates an existing file before serialization starts.
        using (FileStream lFileStream = new FileStream(fileNameParam, FileMode.Create, FileAccess.Write))
        {
          lock (typeof(SymbolSet))
          {
            Serializer.Serialize(lFileStream, lSymbolCollection);
          }
        }
      }
      catch (Exception lE)
      {
        throw new WarningException(string.Format(CultureInfo.InvariantCulture,
          StringResource.SymbolSaveErrorFormat, fileNameParam), lE.InnerException);
      }
    }
  }
}
