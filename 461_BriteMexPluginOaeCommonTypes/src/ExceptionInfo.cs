/*
 * Carries error details in two forms. ServiceException rebuilds a real Exception from source,
 * message and stack-trace strings. ExceptionInfo is a data-contract record that holds the same
 * four strings for serialization. ServiceException passes the message to the base constructor,
 * then writes the other values through reflection into private fields of its base class, logging
 * any failed write instead of throwing it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Oae.Common.Types {
  public class ServiceException: Exception {
    #region Constructors...................................................................................................................... 
    /// <summary>
    /// Source and stack trace are written only after the base constructor has run. The inner
    /// exception can be attached later with SetInnerException.
    /// </summary>
    public ServiceException(string source, string message, string targetSite, string stackTrace) : base (message) {
      SetSource(source);
      SetStackTrace(stackTrace);
    }
    #endregion //Constructors....................................................................................................................... 
    #region Private Functions............................................................................................................... 
    void SetStackTrace(string value) {
      SafeSet("_stackTraceString", value);
    }
    void SetSource(string value) {
      SafeSet("_source", value);
    }

    /// <summary>
    /// This is public so callers can attach a nested exception after construction. If the write
    /// fails, the failure is only traced and InnerException keeps its previous value.
    /// </summary>
    public void SetInnerException(Exception value) {
      SafeSet("_innerException", value);
    }

    /// <summary>
    /// Looks the field up on the direct base type, which for a ServiceException instance is
    /// System.Exception. A missing field makes GetField return null, so the exception that follows
    /// is caught, as is any type mismatch in SetValue.
    /// </summary>
    void SafeSet<T>(string name, T value) {
      try {
        GetType().BaseType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
      }
      catch {
        OdsTrace.Instance.WriteError("ExceptionInfo setting private field failed"); 
      }
    }
    #endregion //Private Functions........................................................................................................ 
  } //End of class ServiceException...
  #region Class ExceptionInfo.......................................................................................
  /// <summary>
  /// This Class defines the Exception information
  /// </summary>
  [DataContract]
  public class ExceptionInfo {
    #region Properties..................................................................................................................... 
    /// <summary>
    /// Exception information about where the Error occurred
    /// </summary>
    [DataMember]
    public string Source {
      get;
      set;
    }

    [DataMember]
    public string Message {
      get;
      set;
    }

    [DataMember]
    public string TargetSite {
      get;
      set;
    }

    [DataMember]
    public string StackTrace {
      get;
      set;
    }
    #endregion //Properties..................................................................................................................... 
    #region Constructors...................................................................................................................... 
    public ExceptionInfo(string source, string message, string targetSite, string stackTrace) {
      Source = source;
      Message = message;
      TargetSite = targetSite;
      StackTrace = stackTrace;
    }

    #endregion //Constructors....................................................................................................................... 

    #region Members..................................................................


    /// <summary>
    /// This field is public, static and not readonly, so its value of 10 is shared process-wide and
    /// any code can reassign it.
    /// </summary>
    public static int innerExceptionMaxCount = 10;




    #endregion Members..................................................................
  }
  #endregion //Class ExceptionInfo.......................................................................................
}
