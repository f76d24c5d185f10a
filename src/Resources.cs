using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class Resources
{
	private static ResourceManager _resourceManager;

	private static CultureInfo _resourceCulture;

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(_resourceManager, null))
		{
			_resourceManager = new ResourceManager(ResourceKeys.acp(-384504371), typeof(Resources).Assembly);
		}
		return _resourceManager;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return _resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo culture)
	{
		_resourceCulture = culture;
	}
}
