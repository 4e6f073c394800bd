// Stand-in for SVG Importer (namespace SVGImporter): imported by InGameManage.cs, which uses none of its types.
namespace SVGImporter { internal static class SVGImporterNamespace { } }
