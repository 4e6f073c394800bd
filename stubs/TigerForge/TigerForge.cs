// Stand-in for TigerForge (namespace TigerForge): imported by SNSManager.cs, which uses none of its types (its
// EventManager there is AC's, so no TigerForge.EventManager is declared).
namespace TigerForge { internal static class TigerForgeNamespace { } }
