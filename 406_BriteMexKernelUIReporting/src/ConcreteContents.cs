using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Reporting
{
	/// <summary>
	/// Built only through CreateFrom; an instance holds the edited document and the temporary
	/// images it must dispose.
	/// </summary>
	internal class ConcreteContents : IDisposable
	{
		/// <summary>
		/// 一時生成したグラフ画像管理領域
		/// <para>グラフ毎に一時ファイルが発生するため、このオブジェクトの実体を削除しないようにはしておく</para>
		/// <para>テンポラリファイルは スコープから外れた際に自動削除されるように実装されているため、デストラクタでの実装はしていない</para>
		/// <para>デストラクタが無いことによりメモリあふれが発生するため、新規のコンクリート生成の際に参照を切るように実装</para>
		/// <para>さらにその時点で明示的にガーベジコレクタを実行することでリソースを開放する</para>
		/// </summary>
		private static List<TemporaryImage> tempImages;
		/// <summary>
		/// Graph image marker; XPathGraphs repeats this literal inside its query, so the two must
		/// change together.
		/// </summary>
		internal const string CustomScheme = @"gfx://";
		/// <summary>
		/// Attribute values containing this scheme, compared case-insensitively, are replaced with
		/// provider output. The text after the scheme is a dotted key such as A.B.C, where A.B
		/// names the provider class and C the label.
		/// </summary>
		internal const string CustomSchemeValue = @"gnovalue://";
		internal const string CustomSchemeCondition = @"gnocondition://";

		private const string XPathGraphs = @"//x:html/x:body/descendant::x:img[starts-with(@src, 'gfx://')]";
		/// <summary>
		/// Matches every element that has at least one attribute, anywhere in the document rather
		/// than only under body.
		/// </summary>
		private const string XPathValues = @"//*[@*]";

		internal const string ValueTagScheme = "";
		internal const string ValueTagKeyAttribute = "Key";
		/// <summary>
		/// When a tag has a non-empty attribute of this name, its value is the provider name, and
		/// all of the tag's attributes are passed to the provider as name/value pairs.
		/// </summary>
		internal const string ValueTagTypeAttribute = "KeyValueName";
		/// <summary>
		/// Read by GetPluginTypeName to pick the action set for a tag, and removed from every
		/// attributed element at the end of CreateFrom.
		/// </summary>
		internal const string ValueTagPluginAttribute = "plugin";

		internal const string FontColorKeyAttribute = "@key";

		private const string XPathLabels = @"//x:html/x:body/descendant::x:gnovalue[starts-with(normalize-space(.), '" + ValueTagScheme + "')]";
		private const string XPathPrintTemplate = @"//x:html/x:body/descendant::x:printtemplate[starts-with(normalize-space(.), '" + ValueTagScheme + "')]";

		private const string XPathAllTags = @"//x:html/x:body/descendant[starts-with(normalize-space(.), '" + ValueTagScheme + "')]";

		internal const string ConditionTagScheme = "";
		private const string XPathConditions = @"//x:html/x:body/descendant::x:gnocondition[starts-with(normalize-space(.), '" + ConditionTagScheme + "')]";

		internal const string FontColorTagScheme = "";
		private const string XPathFontColor = @"//x:html/x:body/descendant::x:font[starts-with(normalize-space(.), '" + FontColorTagScheme + "')]";

		private const string SrcAttribute = "@src";
		private const string ColorAttribute = "@color";
		/// <summary>
		/// Folder below the install directory that the inserted base tag points at, so relative
		/// references in the template resolve against it.
		/// </summary>
		private const string ReportBase = @"Reporting/en";
		/// <summary>
		/// Images owned by this instance, copied from the static list at the end of CreateFrom and
		/// released by Dispose.
		/// </summary>
		private readonly TemporaryImage[] temporaryImages;

		/// <summary>
		/// 具象化されたドキュメント
		/// </summary>
		private readonly IXPathNavigable concreteDocument;

		/// <summary>
		/// 具象化されたドキュメントと一時画像から生成する
		/// </summary>
		/// <param name="concreteDocument"></param>
		/// <param name="temporaryImages"></param>
		private ConcreteContents(IXPathNavigable concreteDocument, TemporaryImage[] temporaryImages)
		{
			this.temporaryImages = temporaryImages;
			this.concreteDocument = concreteDocument;
		}

		/// <summary>
		/// This is the same navigator that was passed to CreateFrom; its document was edited in
		/// place, so the caller's template is changed too.
		/// </summary>
		public IXPathNavigable Document
		{
			get { return concreteDocument; }
		}

		/// <summary>
		/// Static, so PrintTemplate on any instance reports the result of the most recent
		/// CreateFrom call, which is null when that template had no printtemplate element.
		/// </summary>
		private static string printTemplate;
		/// <summary>
		/// GetPrintTagsで取得した印刷用テンプレートのパス
		/// </summary>
		public string PrintTemplate
		{
			get { return printTemplate; }
		}

		#region ConcreteContents 生成関連基盤 別ファイル 用途：帳票フレームの設計/プラグイン帳票フレームの設計

		/// <summary>
		/// Sets Data to null on each cached graph and value provider; an object implementing both
		/// interfaces is cleared through both. GetValueProvider reloads view options only while
		/// Data is null, so this also makes options fresh for the coming build.
		/// </summary>
		private static void ClearCachedData(IEnumerable<KeyValuePair<string, object>> printElementCache)
		{
			foreach (KeyValuePair<string, object> pair in printElementCache)
			{
				object target = pair.Value;

				//------------ 下記ToString()付近でデータ値がキャッシュされるため、参照を切るために明示的に削除 ----------
				if (target is IGraphBase) ((IGraphBase)target).Data = null;
				if (target is IKeyValueProvider) ((IKeyValueProvider)target).Data = null;
				//------------------------------------------------------------------------------------------------------
			}
		}

		/// <summary>
		/// 入力テンプレートのドキュメントを元に、ConcreteContents（実ドキュメント）を生成
		/// </summary>
		/// <param name="templateDocument">入力であるテンプレートドキュメント</param>
		/// <param name="printElementCache">テンプレート内でのプラグイン型名と表示/印刷プラグインインスタンスのマッピングを含む、印刷プラグインインスタンスのキャッシュ格納用辞書</param>
		/// <param name="actionCache">Actionキャッシュ領域</param>
		/// <param name="userSettings">ユーザ固有設定情報</param>
		/// <param name="configOptions">共通設定情報</param>
		/// <param name="actionResolver"></param>
		/// <returns></returns>
		public static ConcreteContents CreateFrom(
			XPathNavigator templateDocument
			, IDictionary<string, object> printElementCache
			, IDictionary<string, IAction[]> actionCache
			, IPersister userSettings
			, IPersister configOptions
			, ActionResolve actionResolver)
		{

			//具象化Imageビルダー
			ImageBuilder builder = null;
			builder = new ImageBuilder(printElementCache, actionCache, userSettings, configOptions, actionResolver);
			//---------------------------------
			//不具合暫定対策  画像キャッシュをクリアする
			//目次ページで画像のキャッシュが重なるため、一旦順番にクリアしていく
			builder.ClearCache();
			// Clear the graph data item.
			if (tempImages != null)
			{
				tempImages = null;
				// Dropping the static list and collecting lets the previous build's images be
				// reclaimed, except those still held through the array of an undisposed
				// ConcreteContents.
				GC.Collect();
			}
			//---------------------------------
			tempImages = new List<TemporaryImage>();

			// Resolves the x prefix used by the XPath constants of this class against the
			// template's name table.
			XmlNamespaceManager nm = Utility.CreateXHtmlNamespaceManager(templateDocument.NameTable);
			ClearCachedData(printElementCache);

			// A clone is moved into head so that templateDocument keeps its position for the
			// queries below. If html or head is missing, the clone stays where it was and the base
			// tag is prepended there.
			XPathNavigator clone = templateDocument.Clone();
			clone.MoveToChild(@"html", @"http://www.w3.org/1999/xhtml");
			clone.MoveToChild(@"head", @"http://www.w3.org/1999/xhtml");

			string baseTag = String.Format(GetBaseTagPath());
			clone.PrependChild(baseTag);

			XPathNodeIterator conditionTags = GetConditionTags(templateDocument, nm);
			XPathNodeIterator printTags;
			// The outer loop repeats the whole pass as many times as conditionTags.Count reports,
			// and each pass re-selects the elements from the document as edited by the previous
			// pass.
			for (int i = 0; i < conditionTags.Count; i++)
			{
				foreach (XPathNavigator conditionTag in GetConditionTags(templateDocument, nm))
				{
					bool hasValue = EvaluateCondition(conditionTag, printElementCache, actionCache, userSettings, configOptions, actionResolver);
					ProcessConditionTag(conditionTag, hasValue);
				}
			}

			// Each graph image becomes a temporary file kept in the static list, and the img src
			// is pointed at that file's local path.
			foreach (XPathNavigator graphTag in GetGraphTags(templateDocument, nm))
			{
				TemporaryImage img = TemporaryImage.CreateFrom(builder.CreateImage(graphTag));
				tempImages.Add(img);

				SetSrc(graphTag, new Uri(img.FileName), nm);
			}

			foreach (XPathNavigator tag in GetAllTags(templateDocument, nm))
			{
				ModifyJalvetroValueAttribute(tag, printElementCache, actionCache, userSettings, configOptions, actionResolver);
			}

			foreach (XPathNavigator tag in GetAllTags(templateDocument, nm))
			{
				ModifyJalvetroConditionAttribute(tag, printElementCache, actionCache, userSettings, configOptions, actionResolver);
			}

			// printtemplate elements are removed from the output; when there are several, the last
			// one's path wins.
			printTags = GetPrintTags(templateDocument, nm);
			if (printTags.Count > 0)
			{
				foreach (XPathNavigator printTag in printTags)
				{
					// InnerXml is taken as a path relative to the install directory; for example,
					// content Print/a.xml gives BaseDirectory combined with Print/a.xml.
					printTemplate = Path.Combine(InstalledInfo.BaseDirectory, printTag.InnerXml);
					printTag.DeleteSelf();
				}
			}
			else
			{
				printTemplate = null;
			}

			// A null result leaves the gnovalue element untouched. GetLabel returns an empty
			// string rather than null when no provider is found, so null comes only from the
			// provider itself.
			foreach (XPathNavigator labelTag in GetLabelTags(templateDocument, nm))
			{
				string result = GetLabel(labelTag, printElementCache, actionCache, userSettings, configOptions, actionResolver);

				if (result != null)
				{
					SetText(labelTag, result);

					// An empty value removes the element entirely; otherwise the element is
					// unwrapped so that only its text stays in its place.
					if (labelTag.InnerXml == string.Empty)
					{
						labelTag.DeleteSelf();
					}
					else
					{
						labelTag.OuterXml = labelTag.InnerXml;
					}
				}
			}

			// This runs last because every earlier step calls GetPluginTypeName, which falls back
			// to the default type once the attribute is gone.
			foreach (XPathNavigator labelTag in GetAllTags(templateDocument, nm))
			{
				DeleteAttribute(labelTag, ValueTagPluginAttribute);
			}

			OdsTrace.Instance.WriteVerbose(@"---XML dump begins---");
			OdsTrace.Instance.TraceXmlVerbose(templateDocument.InnerXml, null);
			OdsTrace.Instance.WriteVerbose(@"---XML dump ends---");

			// The instance wraps the edited template navigator and a snapshot array of the images;
			// the static list keeps referencing them until the next call.
			return new ConcreteContents(templateDocument, tempImages.ToArray());
		}

		/// <summary>
		/// ブラウザのバージョンに応じたbaseタグ文字列を取得する
		/// </summary>
		private static string GetBaseTagPath()
		{
			// The WebBrowser control's major version selects between two base href forms: the
			// install path as it is, or the same path prefixed with two backslashes.
			System.Windows.Forms.WebBrowser wv = new System.Windows.Forms.WebBrowser();
			if (wv.Version.Major > 8)
			{
				return String.Format(@"<base href=""{0}/""/>", Path.Combine(InstalledInfo.BaseDirectory, ReportBase));
			}
			else
			{
				return String.Format(@"<base href=""\\{0}/""/>", Path.Combine(InstalledInfo.BaseDirectory, ReportBase));
			}
		}

		/// <summary>
		/// 条件ノードを処理し、条件ノードを書き換えるもの
		/// </summary>
		private static void ProcessConditionTag(XPathNavigator conditionTag, bool hasValue)
		{
			// A true condition unwraps the element and keeps its content; a false one deletes the
			// element together with its content.
			if (hasValue == true)
			{
				// ノードを取り除き、中身を残す
				conditionTag.OuterXml = conditionTag.InnerXml;
			}
			else
			{
				// ノードを削除する
				conditionTag.DeleteSelf();
			}
		}

		/// <summary>
		/// src属性を書き換えするもの
		/// </summary>
		/// <param name="gfxTag"></param>
		/// <param name="uri"></param>
		/// <param name="nm"></param>
		private static void SetSrc(XPathNavigator gfxTag, Uri uri, IXmlNamespaceResolver nm)
		{
			// @src is selected relative to the img element, and an img without src is left
			// unchanged. LocalPath turns the file URI back into a file system path.
			XPathNavigator srcAttrFromCcdTag = gfxTag.SelectSingleNode(SrcAttribute, nm);
			if (srcAttrFromCcdTag != null)
			{
				srcAttrFromCcdTag.SetValue(uri.LocalPath);
			}
		}

		/// <summary>
		/// 色を書き換えするもの
		/// </summary>
		/// <param name="fontTag"></param>
		/// <param name="color"></param>
		/// <param name="nm"></param>
		private static void SetColor(XPathNavigator fontTag, string color, IXmlNamespaceResolver nm)
		{
			XPathNavigator colorAttrFromCcdTag = fontTag.SelectSingleNode(ColorAttribute, nm);
			if (colorAttrFromCcdTag != null)
			{
				colorAttrFromCcdTag.SetValue(color);
			}
		}

		private static void RemoveKey(XPathNavigator tag, string keyName, IXmlNamespaceResolver nm)
		{
			XPathNavigator keyAtrFromTag = tag.SelectSingleNode(keyName, nm);
			if (keyAtrFromTag != null)
			{
				keyAtrFromTag.DeleteSelf();
			}
		}

		private static void SetText(XPathNavigator labelTag, string text)
		{
			// SetValue replaces the element's whole content with a single text node.
			labelTag.SetValue(text);
		}

		/// <summary>
		/// タグのplugin属性からプラグインタイプ名を取得する。指定が無い場合は既定のプラグインタイプ名を返す
		/// </summary>
		internal static string GetPluginTypeName(XPathNavigator tag)
		{
			// The lookup is case-insensitive and the value is trimmed, so plugin=" X " and
			// PLUGIN="X" both give X; a missing or blank attribute gives the default type.
			string retValue = GetKeyAttributeValue(tag, ValueTagPluginAttribute);
			if (string.IsNullOrEmpty(retValue))
			{
				retValue = @"BriteMex.Kernel.UI.Process.Process";
			}
			return retValue;
		}

		private static string GetKeyAttributeValue(XPathNavigator tag, string attributeName)
		{
			// Works on a clone so the caller's navigator stays on the element.
			XPathNavigator clone = tag.Clone();

			if (clone.MoveToFirstAttribute() == false)
			{
				return string.Empty;
			}

			// Advances until an attribute name equals attributeName ignoring case, or until the
			// attributes run out; the check after the loop tells which of the two ended it.
			while
			(!(
				(clone.LocalName.ToLower() == attributeName.ToLower())) &&
				clone.MoveToNextAttribute())
			{ }

			if (clone.LocalName.ToLower() != attributeName.ToLower())
			{
				return string.Empty;
			}
			else
			{
				return clone.Value.Trim();
			}
		}

		/// <summary>
		/// 既存の属性の削除する
		/// </summary>
		/// <param name="localTag"></param>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		private static XPathNavigator DeleteAttribute(XPathNavigator localTag, string attributeName)
		{

			// Unlike GetKeyAttributeValue, this moves localTag itself. After a match it ends on
			// the parent element; otherwise it ends on the last attribute, or stays put when there
			// are no attributes.
			if (localTag.MoveToFirstAttribute() == false)
			{
				return localTag;
			}

			while (!(
				(localTag.LocalName.ToLower() == attributeName.ToLower())) && localTag.MoveToNextAttribute()
				)
			{ }


			if (localTag.LocalName.ToLower() != attributeName.ToLower())
			{
				return localTag;
			}
			localTag.DeleteSelf();
			return localTag;
		}

		/// <summary>
		/// gnovalue要素属性(のnameで指示された名前)の値を返すメソッド
		/// </summary>
		/// <param name="valueProviderName"></param>
		/// <param name="valueAttributes"></param>
		/// <param name="pluginTypeName"></param>
		/// <param name="printElementCache"></param>
		/// <param name="actionCache"></param>
		/// <param name="userSettings"></param>
		/// <param name="configOptions"></param>
		/// <param name="actionResolver"></param>
		/// <returns></returns>
		public static string GetLabel(
			string valueProviderName,
			string[,] valueAttributes,
			string pluginTypeName,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings,
			IPersister configOptions,
			ActionResolve actionResolver)
		{
			// An empty provider name selects the old style, where provider, plugin type and
			// attributes are all derived from the Key entry; for example, Key A.B.C gives provider
			// A.B and attributes {Key, C}.
			bool useOldStyle = string.IsNullOrEmpty(valueProviderName);
			string realPluginTypeName = GetPluginTypeName(useOldStyle, pluginTypeName, valueAttributes);
			string realValueProviderName = GetNameOfValueProvider(useOldStyle, valueProviderName, valueAttributes);
			string[,] realValueAttributes = GetValueAttributes(useOldStyle, valueAttributes);

			IKeyValueProvider valueProvider = GetValueProvider(realValueProviderName, printElementCache, userSettings, configOptions);
			// An unknown provider yields an empty string, which EvaluateCondition treats as false.
			if (valueProvider == null) return string.Empty;

			// Data is replaced on every call, so a cached provider shared by several tags carries
			// the actions for the current plugin type when GetValue runs.
			valueProvider.Data = actionResolver(realPluginTypeName, actionCache);

			return valueProvider.GetValue(realValueAttributes);
		}

		private static string[,] GetValueAttributes(bool useOldStyle, string[,] suggestedAttributes)
		{
			// The new style passes the attributes through unchanged; the old style keeps only a
			// Key row holding the label and drops every other row.
			if (!useOldStyle) return suggestedAttributes;

			string key = GetLabelKey(StringUtil.Lookup(ValueTagKeyAttribute, suggestedAttributes));
			return new string[,]{ { ValueTagKeyAttribute, key } };
		}

		private static string GetPluginTypeName(bool useOldStyle, string suggestedName, string[,] valueAttributes)
		{
			// A plugin type is derived only in the old style without an explicit name; otherwise
			// the suggested name is returned as given.
			if (!useOldStyle) return suggestedName;
			if (!string.IsNullOrEmpty(suggestedName)) return suggestedName;

			string key = StringUtil.Lookup(ValueTagKeyAttribute, valueAttributes);
			string[,] attrs = new string[,] { { ValueTagKeyAttribute, GetLabelKey(key) } };

			// attrs holds only a Key row, and the default type is used when the Plugin lookup in
			// it gives null or empty.
			string pluginName = StringUtil.Lookup(@"Plugin", attrs);
			if (!String.IsNullOrEmpty(pluginName)) return pluginName;

			return @"BriteMex.Kernel.UI.Process.Process";
		}

		/// <summary>
		/// gnovalue要素属性(のnameで指示された名前)の値を返すメソッド
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="printElementCache"></param>
		/// <param name="actionCache"></param>
		/// <param name="userSettings"></param>
		/// <param name="configOptions"></param>
		/// <param name="actionResolver"></param>
		/// <returns></returns>
		private static string GetLabel(
			XPathNavigator tag,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings,
			IPersister configOptions,
			ActionResolve actionResolver)
		{
			string[,] attributes;
			// valueProviderName is null when the tag has neither KeyValueName nor a dotted Key;
			// GetValueProvider then returns null and the label is empty.
			string valueProviderName = GetValueProviderNameAndAttributes(tag, out attributes);

			IKeyValueProvider valueProvider = GetValueProvider(valueProviderName, printElementCache, userSettings, configOptions);
			if (valueProvider == null) return string.Empty;

			string realTypeName = GetPluginTypeName(tag);

			valueProvider.Data = actionResolver(realTypeName, actionCache);

			return valueProvider.GetValue(attributes);
		}

		/// <summary>
		/// tag要素から、参照するvalue値を得る。
		/// </summary>
		/// <param name="tag">、参照元定義を記した要素</param>
		/// <param name="valueAttributes">tag要素属性の値の取得に必要な付加情報</param>
		/// <returns></returns>
		private static string GetValueProviderNameAndAttributes(XPathNavigator tag, out string[,] valueAttributes)
		{
			// An empty namespace URI means an unprefixed attribute. The name match here is
			// case-sensitive, unlike GetKeyAttributeValue.
			string valueProviderName = tag.GetAttribute(ValueTagTypeAttribute, @"");

			if (!string.IsNullOrEmpty(valueProviderName))
			{
				// count is at least 1 here because KeyValueName exists, so GetAttributes gets a
				// row for every attribute, including KeyValueName and plugin.
				int count = GetAttributeCount(tag);
				valueAttributes = GetAttributes(tag, count);
			}
			else
			{
				// Key A.B.C gives provider A.B and attributes {Key, C}; a Key without a dot gives
				// a null provider name.
				string literal = GetKeyAttributeValue(tag, ValueTagKeyAttribute);
				valueProviderName = GetNameOfValueProvider(literal);
				valueAttributes = new string[,] { { ValueTagKeyAttribute, GetLabelKey(literal) } };
			}

			return valueProviderName;
		}

		/// <summary>
		/// tag要素から、参照するvalue値を得る。（下位互換用）
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="valueAttributes"></param>
		/// <returns></returns>
		private static string GetValueProviderNameAndAttributesOld(XPathNavigator tag, out string[,] valueAttributes)
		{
			string valueProviderName = tag.GetAttribute(ValueTagTypeAttribute, @"");

			if (!string.IsNullOrEmpty(valueProviderName))
			{
				int count = GetAttributeCount(tag);
				valueAttributes = GetAttributes(tag, count);
			}
			else
			{
				string literal = GetKeyAttributeValue(tag, ValueTagKeyAttribute);
				valueProviderName = GetNameOfValueProvider(literal);
				valueAttributes = new string[,] { { ValueTagKeyAttribute, GetLabelKey(literal) } };

				if (tag.HasAttributes)
				{
					// The clone walks the attributes so the caller's tag navigator does not move.
					XPathNavigator attribute = tag.Clone();
					//	アトリビュートの先頭に移動
					attribute.MoveToFirstAttribute();
					do
					{
						//	Properyとattributeに変わりKeyValueが設定しているかを判断する
						if (attribute.Value.ToLower().Contains(CustomSchemeValue.ToLower()))
						{
							//	KeyValue属性のみの添付の取得
							int count = GetAttributeCount(attribute);
							// On an attribute navigator MoveToFirstAttribute fails and
							// MoveToNextAttribute moves among siblings, so count and the array
							// cover this attribute and every attribute after it.
							string[,] attributes = GetAttributes(attribute, count);

							//	添付属性の中にKeyの存在を判断する
							bool containsDataKey = false;
							// Iterating a two-dimensional array visits names and values alike, so
							// either an attribute named Key or a value exactly equal to Key,
							// case-sensitive, qualifies.
							foreach (string str in attributes)
							{
								if (str.Equals(ValueTagKeyAttribute))
								{
									containsDataKey = true;
									break;
								}
							}
							//	添付属性の中にKeyの存在する場合は
							if (containsDataKey)
							{
								//	添付属性をセット
								valueAttributes = attributes;
								//	ループ終わり
								break;
							}
						}
					}
					while (attribute.MoveToNextAttribute());
				}
			}
			return valueProviderName;
		}

		/// <summary>
		/// 属性数を求める
		/// </summary>
		/// <param name="navigator"></param>
		/// <returns></returns>
		private static int GetAttributeCount(XPathNavigator navigator)
		{
			// The first position is counted unconditionally, so an element without attributes also
			// yields 1. The callers here pass elements known to have KeyValueName, or an attribute
			// navigator.
			int count = 0;
			XPathNavigator clone = navigator.Clone();
			clone.MoveToFirstAttribute();
			count++;

			while (clone.MoveToNextAttribute())
			{
				count++;
			}

			return count;
		}

		/// <summary>
		/// 属性情報を取得する
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="len"></param>
		/// <returns></returns>
		private static string[,] GetAttributes(XPathNavigator navigator, int len)
		{
			// Fills len rows in document order with each attribute's qualified name and value; len
			// must come from GetAttributeCount on the same navigator so that the rows match.
			string[,] attributes = new string[len, 2];
			XPathNavigator clone = navigator.Clone();
			int i = 0;

			clone.MoveToFirstAttribute();
			attributes[i, 0] = clone.Name;
			attributes[i, 1] = clone.Value;

			// Empty values are kept in the array and are only reported as a trace warning.
			if (string.IsNullOrEmpty(clone.Value))
			{
				OdsTrace.Instance.WriteWarning(@"The attribute """ + clone.Name + @""" has no value.");
			}

			i++;
			while (clone.MoveToNextAttribute())
			{
				attributes[i, 0] = clone.Name;
				attributes[i, 1] = clone.Value;

				if (string.IsNullOrEmpty(clone.Value))
				{
					OdsTrace.Instance.WriteWarning(@"The attribute """ + clone.Name + @""" has no value.");
				}

				i++;
			}
			return attributes;
		}

		/// <summary>
		/// Takes a full dotted key rather than a provider name, and the parameter order is what
		/// separates it from the other overload; A.B.C looks up provider A.B.
		/// </summary>
		private static IKeyValueProvider GetValueProvider(
			IDictionary<string, object> printElementCache,
			string key,
			IPersister userSettings,
			IPersister configOptions)
		{
			return GetValueProvider(GetNameOfValueProvider(key), printElementCache, userSettings, configOptions);
		}

		/// <summary>
		/// 値プロバイダ名から値プロバイダを取得する
		/// <para>キャッシュに無い場合は生成してキャッシュに登録する</para>
		/// </summary>
		/// <param name="valueProviderName"></param>
		/// <param name="printElementCache"></param>
		/// <param name="userSettings"></param>
		/// <param name="configOptions"></param>
		/// <returns></returns>
		private static IKeyValueProvider GetValueProvider(
			string valueProviderName,
			IDictionary<string, object> printElementCache,
			IPersister userSettings,
			IPersister configOptions)
		{
			object cachedPrintElement;
			// A null provider name gives no provider. That happens when the key has no dot.
			if (valueProviderName == null) return null;
			// A missing key leaves cachedPrintElement null, and an entry that is not an
			// IKeyValueProvider is treated like a miss.
			printElementCache.TryGetValue(valueProviderName, out cachedPrintElement);

			IKeyValueProvider valueProvider = cachedPrintElement as IKeyValueProvider;
			if (valueProvider == null)
			{
				// Only successfully created providers are cached, so a name that fails is tried
				// again on every lookup.
				valueProvider = CreateValueProvider(valueProviderName);
				if (valueProvider != null)
				{
					printElementCache.Add(valueProviderName, valueProvider);
				}
			}

			// View options are loaded only while Data is null, that is for a new provider or after
			// ClearCachedData. Callers set Data right after this call, so later lookups in the
			// same build keep the options already set.
			if ((valueProvider != null) && (valueProvider.Data == null))
			{
				if (valueProvider is IViewOptionEx)
				{
					(valueProvider as IViewOptionEx).ViewOptions = GetOptionsArray((valueProvider as IViewOptionEx).OptionTypes, userSettings, configOptions);
				}
			}

			return valueProvider;
		}

		private static object[] GetOptionsArray(string[] types, IPersister userSettings, IPersister configOptions)
		{
			// One option object per entry of types, in the same order, with null for unknown
			// prefixes.
			object[] returnValue = new object[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				returnValue[i] = GetOptions(types[i], userSettings, configOptions);
			}
			return returnValue;
		}

		private static object GetOptions(string type, IPersister userSettings, IPersister configOptions)
		{
			// For example, Config.Font becomes the key Font in configOptions.
			if (type.StartsWith(@"Config."))
			{
				type = type.Substring(@"Config.".Length);
				return configOptions.GetCachedValue(type);
			}

			if (type.StartsWith(PersisterConst.OptionUserPrefix))
			{
				type = type.Substring(PersisterConst.OptionUserPrefix.Length);
				// Without user settings, a user option resolves to null; a ValuePair setting
				// contributes its ViewOptions instead of itself.
				if (userSettings != null)
				{
					object setting = userSettings.GetCachedValue(type);
					return setting == null ? null : (setting is ValuePair ? ((ValuePair)setting).ViewOptions : setting);
				}
			}

			return null;
		}
		/// <summary>
		/// gnovalueタグのvalue属性値を修正するメソッド
		/// <para>Key プロパティを使い、プラグイン を走らせ（gro:source）、gnovalueタグのvalue属性値を置き換える</para>
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="printElementCache"></param>
		/// <param name="actionCache"></param>
		/// <param name="userSettings"></param>
		/// <param name="configOptions"></param>
		/// <param name="actionResolver"></param>
		private static void ModifyJalvetroValueAttribute(
			XPathNavigator tag,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings,
			IPersister configOptions,
			ActionResolve actionResolver)
		{
			// The clone walks the attributes so the iterator's current node is not moved.
			XPathNavigator clone = tag.Clone();
			if (clone.MoveToFirstAttribute() == false) return;

			// 'gnovalue://*' を含む属性値を持つ属性を探す
			do { }
			while (!clone.Value.ToLower().Contains(CustomSchemeValue.ToLower()) && clone.MoveToNextAttribute());
			if (!clone.Value.ToLower().Contains(CustomSchemeValue.ToLower())) return;

			// プロパティキー文字列取得
			string x = clone.Value.Trim().Substring(CustomSchemeValue.Length, clone.Value.Trim().Length - CustomSchemeValue.Length);

			// プロパティラベルキー属性値を下位互換で使われていた形でとるのか　
			string[,] dataItem;
			// Only the out attributes are used; dataItem decides below whether the full attribute
			// set or just the label is passed.
			GetValueProviderNameAndAttributesOld(tag, out dataItem);

			// 元のプロパティキー文字列を使用して表示/印刷オプションを取得
			IKeyValueProvider providerOldStyle = GetValueProvider(printElementCache, x, userSettings, configOptions);
			// A key whose provider cannot be found or created leaves the attribute unchanged.
			if (providerOldStyle == null) return;

			string realTypeName = GetPluginTypeName(tag);

			// Data is reassigned for this tag's plugin before any value is read.
			providerOldStyle.Data = actionResolver(realTypeName, actionCache);

			string providerValueOldStyle = GetTheValueOfJalvetroValueForTheOldStyle(x, dataItem, providerOldStyle);

			// origtag要素の該当属性値を置き替える
			clone.SetValue(providerValueOldStyle);

			while (clone.MoveToNextAttribute())
			{
				// プロパティキー文字列取得
				do
				{ }
				while (!clone.Value.ToLower().Contains(CustomSchemeValue.ToLower()) && clone.MoveToNextAttribute());
				// Returns as soon as no later attribute carries the scheme.
				if (!clone.Value.ToLower().Contains(CustomSchemeValue.ToLower())) return;

				// プロパティキー文字列取得
				x = clone.Value.Trim().Substring(CustomSchemeValue.Length, clone.Value.Trim().Length - CustomSchemeValue.Length);

				// 表示/印刷オプションを取得
				string providerValue = providerOldStyle.GetValue(new string[,] { { ValueTagKeyAttribute, GetLabelKey(x) } });

				// origtag要素の該当属性値を置き替える
				clone.SetValue(providerValue);
			}
		}

		/// <summary>
		/// gnovalueの下位互換用メソッド
		/// </summary>
		/// <param name="key"></param>
		/// <param name="valueAttributes"></param>
		/// <param name="valueProvider"></param>
		/// <returns></returns>
		private static string GetTheValueOfJalvetroValueForTheOldStyle(string key, string[,] valueAttributes, IKeyValueProvider valueProvider)
		{
			// flg becomes true when any name or value in valueAttributes equals the label,
			// ignoring case. In that case the whole set is passed; otherwise only a Key row with
			// the label is passed. For example, key A.B.C with a row {Key, C} passes the full set.
			bool flg = false;
			foreach (string value in valueAttributes)
			{
				if (value.ToLower().Equals(GetLabelKey(key).ToLower()))
				{
					flg = true;
					break;
				}
			}

			if (flg)
			{
				return valueProvider.GetValue(valueAttributes);
			}
			else
			{

				// 表示/印刷オプションを取得
				return valueProvider.GetValue(new string[,] { { ValueTagKeyAttribute, GetLabelKey(key) } });
			}
		}

		/// <summary>
		/// gnoconditionタグ属性ValueのCustomSchemeをコンディションに置き換える用メソッド
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="printElementCache"></param>
		/// <param name="actionCache"></param>
		/// <param name="userSettings"></param>
		/// <param name="configOptions"></param>
		/// <param name="actionResolver"></param>
		/// <returns></returns>
		private static bool ModifyJalvetroConditionAttribute(
			XPathNavigator tag,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings,
			IPersister configOptions,
			ActionResolve actionResolver)
		{
			XPathNavigator clone = tag.Clone();
			if (clone.MoveToFirstAttribute() == false) return false;

			// 'gnocondition://*' を含む属性値を持つ属性を探す
			do { }
			while (!clone.Value.ToLower().Contains(CustomSchemeCondition.ToLower()) && clone.MoveToNextAttribute());
			if (!clone.Value.ToLower().Contains(CustomSchemeCondition.ToLower())) return false;

			// プロパティキー文字列取得
			string x = clone.Value.Trim().Substring(CustomSchemeCondition.Length, clone.Value.Trim().Length - CustomSchemeCondition.Length - (clone.Value.Trim().Length - clone.Value.Trim().IndexOf(@"(")));

			// 条件アトリビュートを取得
			string y = clone.Value.Trim().Substring(clone.Value.Trim().IndexOf(@"(") + 1, clone.Value.Trim().Length - clone.Value.Trim().IndexOf(@"(") - 2);

			// 表示/印刷オプションを取得
			IKeyValueProvider provider = GetValueProvider(printElementCache, x, userSettings, configOptions);
			if (provider == null) return false;

			string realTypeName = GetPluginTypeName(tag);

			provider.Data = actionResolver(realTypeName, actionCache);

			// origtag要素の該当属性値を置き替える
			if (provider.GetValue(new[,] { { ValueTagKeyAttribute, GetLabelKey(x) } }) != string.Empty)
			{
				// A non-empty label value makes the attribute the text in parentheses; an empty
				// one clears the attribute value but keeps the attribute.
				clone.SetValue(y);
			}
			else
			{
				clone.SetValue(string.Empty);
			}

			return true;
		}

		/// <summary>
		/// keyとして使うラベル名を取得する
		/// </summary>
		/// <param name="typename"></param>
		/// <returns></returns>
		private static string GetLabelKey(string typename)
		{
			string retKeyName = string.Empty;
			try
			{
				// Returns the text after the last dot, so A.B.C gives C. With no dot, LastIndexOf
				// gives -1 and the whole string is returned; a null typename gives an empty string
				// because the exception is swallowed.
				retKeyName = typename.Substring(typename.LastIndexOf('.') + 1);
			}
			catch (Exception)
			{ }
			return retKeyName;
		}

		/// <summary>
		/// 表示評価用メソッド
		/// <para>条件に合致するか検証する</para>
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private static bool EvaluateCondition(
			XPathNavigator tag,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> data,
			IPersister userSettings,
			IPersister configOptions,
			ActionResolve ActionResolver)
		{
			// Without an action cache every condition is false, so each gnocondition element is
			// removed together with its content.
			if (data == null) return false;

			return GetLabel(tag, printElementCache, data, userSettings, configOptions, ActionResolver) != string.Empty;
		}

		private static string GetNameOfValueProvider(string typeName)
		{
			// Removes the last dot and everything after it, so A.B.C gives A.B. A name without a
			// dot gives null, which GetValueProvider turns into no provider.
			int separatorIndex = typeName.LastIndexOf('.');
			if (separatorIndex < 0) return null;

			return typeName.Remove(separatorIndex);
		}

		private static string GetNameOfValueProvider(bool useOldStyle, string suggestedName, string[,] valueAttributes)
		{
			if (!useOldStyle) return suggestedName;

			// In the old style, the provider name comes from the Key entry in the same way.
			string key = StringUtil.Lookup(ValueTagKeyAttribute, valueAttributes);
			return GetNameOfValueProvider(key);
		}

		/// <summary>
		/// 探しているクラスのアセンブリ情報を動的にロードして返すメソッド
		/// </summary>
		/// <param name="className"></param>
		/// <returns></returns>
		private static IKeyValueProvider CreateValueProvider(string className)
		{
			// The assembly file is named after everything before the last dot and is looked for
			// next to the executing assembly: A.B.C loads A.B.dll and creates type A.B.C.
			int separatorIndex = className.LastIndexOf('.');
			if (separatorIndex < 0) return null;

			string dllName = className.Remove(separatorIndex) + ".dll";
			string dllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dllName);

			object instance;
			try
			{
				instance = Assembly.LoadFrom(dllPath).CreateInstance(className);
			}
			catch (FileNotFoundException)
			{
				// A missing or unloadable assembly gives null instead of an exception; other
				// exceptions from loading or construction propagate.
				return null;
			}
			catch (FileLoadException)
			{
				return null;
			}
			// A type not found in the assembly, or one that does not implement IKeyValueProvider,
			// also gives null.
			return instance as IKeyValueProvider;
		}
		/// <summary>
		/// "//x:html/x:body/descendant::x:img[starts-with(@src, 'gfx://')]"　と一致する要素を格納したノードセットを返すメソッド
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="nm"></param>
		/// <returns></returns>
		internal static XPathNodeIterator GetGraphTags(XPathNavigator navigator, IXmlNamespaceResolver nm)
		{
			return navigator.Select(XPathGraphs, nm);
		}

		/// <summary>
		/// "//x:html/x:body/descendant::x:gnovalue[starts-with(normalize-space(.), '')]" //normalize-space() 空白の削除をした上での
		/// ドキュメント中の全gnovalue要素ノードに属する子孫の内、文字列値が''で始まるものを要素ノードノードセットとして返す
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="nm"></param>
		/// <returns></returns>
		internal static XPathNodeIterator GetLabelTags(XPathNavigator navigator, IXmlNamespaceResolver nm)
		{
			return navigator.Select(XPathLabels, nm);
		}

		/// <summary>
		/// "//x:html/x:body/descendant::x:printtemplate[starts-with(normalize-space(.), '')]"
		/// ドキュメント中の全printtemplate要素ノードに属する子孫の内、文字列値が''で始まるものを要素ノードノードセットとして返す
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="nm"></param>
		/// <returns></returns>
		internal static XPathNodeIterator GetPrintTags(XPathNavigator navigator, IXmlNamespaceResolver nm)
		{
			return navigator.Select(XPathPrintTemplate, nm);
		}

		/// <summary>
		/// "//*[@*]"
		/// ドキュメント中の属性を持つ全要素ノードをノードセットとして返す
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="nm"></param>
		internal static XPathNodeIterator GetAllTags(XPathNavigator navigator, IXmlNamespaceResolver nm)
		{
			return navigator.Select(XPathValues, nm);
		}

		/// <summary>
		/// "//x:html/x:body/descendant::x:gnocondition[starts-with(normalize-space(.), '')]"
		/// ドキュメント中の全gnocondition要素ノードに属する子孫の内、文字列値が''で始まるものを要素ノードノードセットとして返す
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="nm"></param>
		/// <returns></returns>
		private static XPathNodeIterator GetConditionTags(XPathNavigator navigator, IXmlNamespaceResolver nm)
		{
			return navigator.Select(XPathConditions, nm);
		}

		/// <summary>
		/// "//x:html/x:body/descendant::x:font[starts-with(normalize-space(.), '')]"
		/// ドキュメント中の全font要素ノードに属する子孫の内、文字列値が''で始まるものを要素ノードノードセットとして返す
		/// </summary>
		/// <param name="navigator"></param>
		/// <param name="nm"></param>
		/// <returns></returns>
		private static XPathNodeIterator GetFontTags(XPathNavigator navigator, IXmlNamespaceResolver nm)
		{
			return navigator.Select(XPathFontColor, nm);
		}

		/// <summary>
		/// 型の完全名（小文字）をキーとして、IGraphBase型のインスタンスを格納したテーブルを作成する。
		/// </summary>
		/// <param name="graphs"></param>
		/// <returns></returns>
		private static IDictionary<string, IGraphBase> CreateTable(IEnumerable<IGraphBase> graphs)
		{
			Dictionary<string, IGraphBase> table = new Dictionary<string, IGraphBase>();

			foreach (IGraphBase graph in graphs)
			{
				// Keys are lower-cased full type names, so two instances of the same type make
				// Dictionary.Add throw ArgumentException.
				table.Add(graph.GetType().FullName.ToLowerInvariant(), graph);
			}

			return table;
		}

		#endregion

		#region IDisposable Support

		public void Dispose()
		{
			// Disposes only this instance's images; the static list is left as it is until the
			// next CreateFrom.
			foreach (TemporaryImage tempImage in temporaryImages)
			{
				tempImage.Dispose();
			}
		}
		#endregion
	}
}
