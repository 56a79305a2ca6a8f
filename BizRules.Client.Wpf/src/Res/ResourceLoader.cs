/*
 * Loads an AvalonEdit syntax-highlighting definition from an XSHD file embedded in this assembly
 * and registers it with the shared highlighting manager.
 */
using System;
using System.IO;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;

namespace BizRules.Client.Wpf.Res
{
	public static class ResourceLoader
	{
		public static IHighlightingDefinition LoadHighlightingDefinition(string resourceName)
		{
			Type type = typeof(ResourceLoader);
			// The resource name is this class's namespace plus the given name, e.g. "Python.xshd"
			// becomes "BizRules.Client.Wpf.Res.Python.xshd".
			string name = type.Namespace + "." + resourceName;

			using (Stream s = type.Assembly.GetManifestResourceStream(name))
			{
				using (XmlTextReader reader = new XmlTextReader(s))
				{
					return HighlightingLoader.Load(reader, HighlightingManager.Instance);
				}
			}
		}
	}
}
