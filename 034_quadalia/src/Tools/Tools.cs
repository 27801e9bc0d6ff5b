// The SDK's tools namespace, which EbGameSdk imports; no file in the tree holds a type of it.
namespace quadalia.Tools
{
}
