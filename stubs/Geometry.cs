// A stand-in for the host CAD program's geometry API (RootPro.RootProCAD.Geometry): the point type and
// its factory, as the add-in calls them. It is not the host's own code.
namespace RootPro.RootProCAD.Geometry
{

/// <summary>
/// 2 次元の点
/// </summary>
public class Point2d
{
	#region プロパティ

	/// <summary>
	/// X 座標
	/// </summary>
	public double X { get ; set ; }

	/// <summary>
	/// Y 座標
	/// </summary>
	public double Y { get ; set ; }

	#endregion
}

/// <summary>
/// 幾何要素の生成
/// </summary>
public static class Geometry
{
	#region メソッド

	/// <summary>
	/// 点を生成する
	/// </summary>
	public static Point2d CreatePoint( double x , double y )
	{
		return new Point2d { X = x , Y = y } ;
	}

	#endregion
}

}
