// Stand-in for the Boo language runtime (Boo.Lang.Runtime): the scripts only name the namespace; nothing in it is called.
namespace Boo.Lang.Runtime {
	// A namespace exists for C# only if it holds a type, so this empty placeholder gives `using Boo.Lang.Runtime;` something to find.
	internal static class RuntimePlaceholder { }
}
