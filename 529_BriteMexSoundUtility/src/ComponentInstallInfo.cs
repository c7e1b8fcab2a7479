using System;

namespace BriteMex.SoundUtility
{
  /// <summary>
  /// Structure to provide information about missing components required to play and capture.
  /// </summary>
  public struct ComponentInstallInfo
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ComponentInstallInfo" /> structure with the specified values.
    /// </summary>
    /// <param name="title">
    /// The the caption of a dialog to indicate to install missing components.
    /// </param>
    /// <param name="leadingText">
    /// The leading part of the text to indicate to install missing components.
    /// </param>
    /// <param name="linkText">
    /// The text for the link to download missing components.
    /// </param>
    /// <param name="trailingText">
    /// The trailing part of the text to indicate to install missing components.
    /// </param>
    /// <param name="url">
    /// The URL of the page where to download missing components.
    /// </param>
    public ComponentInstallInfo(string title, string leadingText, string linkText, string trailingText, Uri url)
      : this()
    {
      // The explicit this() call is needed so a struct with auto-properties can assign them in its
      // constructor; without it the C# compiler rejects the assignments because the backing fields
      // are not yet definitely assigned.
      Title = title;
      LeadingText = leadingText;
      LinkText = linkText;
      TrailingText = trailingText;
      // No argument is checked, so null text or a null URL is stored as given and callers that
      // build the dialog must handle it.
      Url = url;
    }

    /// <summary>
    /// Gets the caption of a dialog to indicate to install missing components.
    /// </summary>
    public string Title {
      get;
      // Setters are private, so the values are fixed once constructed; a default instance leaves
      // every text and the URL null.
      private set;
    }

    /// <summary>
    /// Gets the leading part of the text to indicate to install missing components.
    /// </summary>
    public string LeadingText {
      get;
      private set;
    }

    /// <summary>
    /// Gets the text for the link to download missing components.
    /// </summary>
    public string LinkText {
      get;
      private set;
    }

    /// <summary>
    /// Gets the trailing part of the text to indicate to install missing components.
    /// </summary>
    public string TrailingText {
      get;
      private set;
    }

    /// <summary>
    /// Gets the URL of the page where to download missing components.
    /// </summary>
    public Uri Url {
      get;
      private set;
    }
  }
}
