// Stand-in for the host configuration tool's namespaces, which cannot be had: the plug-in imports
// these namespaces with "using" but takes no type from them. Each one holds a placeholder so that
// it exists.

namespace Zallevia.Common
{
	internal static class CNamespacePlaceholder {}
}

namespace Zallevia.Common.HelpSupport.HelpFilePath
{
	internal static class CNamespacePlaceholder {}
}

namespace Zallevia.Common.ArchivateSupport
{
	internal static class CNamespacePlaceholder {}
}

namespace Zallevia.FCT.Interfaces
{
	internal static class CNamespacePlaceholder {}
}

namespace Zallevia.FCT.Interfaces.Gui.SchemaPlugin
{
	internal static class CNamespacePlaceholder {}
}

namespace Zallevia.FCT.Interfaces.PlugIn
{
	internal static class CNamespacePlaceholder {}
}
