// Placeholder so the stubs project builds before its replacements are added.
namespace Stubs { internal static class Placeholder { } }
