// A stand-in for the host CAD program's render API (RootPro.RootProCAD.Render). The add-in imports the
// namespace and uses nothing in it; a namespace exists only in an assembly that holds a type in it.
namespace RootPro.RootProCAD.Render
{

/// <summary>
/// 名前空間を成立させるための型
/// </summary>
internal static class Placeholder
{
}

}
