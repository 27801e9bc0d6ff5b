// Namespaces 101's files import and use nothing of: one empty marker a namespace.
namespace PlayerShellCommon.WebSocket { internal static class NamespaceMarker { } }
namespace PlayerShellCommon.UIQuad.Tools { internal static class NamespaceMarker { } }
namespace PlayerShellCommon.ShellCmds { internal static class NamespaceMarker { } }
namespace obtaro.HD.Pipe { internal static class NamespaceMarker { } }
namespace DG.Tweening.Plugins.Options { internal static class NamespaceMarker { } }
