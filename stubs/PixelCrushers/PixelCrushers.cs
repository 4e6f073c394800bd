// Stand-in for Pixel Crushers (namespace PixelCrushers): imported by InGameManage.cs, which uses none of its types.
namespace PixelCrushers { internal static class PixelCrushersNamespace { } }
