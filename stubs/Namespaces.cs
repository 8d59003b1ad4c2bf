// Stand-in namespaces that the plug-in imports and uses nothing from.
namespace ArtOfTest.Common.Configuration
{
	static class NamespaceDoc
	{
	}
}

namespace ArtOfTest.WebAii.Design.OptionsPages
{
	static class NamespaceDoc
	{
	}
}

namespace ArtOfTest.WebAii.Forms.Controls
{
	static class NamespaceDoc
	{
	}
}

namespace ArtOfTest.WebAii.Controls.HtmlControls
{
	static class NamespaceDoc
	{
	}
}
