// The host's part, and no more: starts the add-in in the stand-in host, runs the macro 雲マーク, sets
// the options and gives the input as the user would, then ends the command and shuts the add-in down.
// Usage: MODE TYPE PITCH SIDE GROUP X,Y [X,Y ...]
//   MODE  shape (draws a line or polyline and picks it) or points (clicks the points, then completes)
//   TYPE  形状 index, PITCH ピッチ, SIDE 方向 index, GROUP グループ化 index
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using RCAddInRevCloudCS;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace Example
{

/// <summary>
/// 雲マークアドインを動かすホスト側の例
/// </summary>
public static class Program
{
	#region メイン

	/// <summary>
	/// 引数のとおりにアドインを動かし、図面を表示する
	/// </summary>
	public static int Main( string[] args )
	{
		Console.OutputEncoding = new UTF8Encoding( false ) ;
		if ( args.Length < 6 || ( args[ 0 ] != "shape" && args[ 0 ] != "points" ) )
		{
			Console.Error.WriteLine( "usage: shape|points TYPE PITCH SIDE GROUP X,Y [X,Y ...]" ) ;
			return 2 ;
		}

		AppAddIn addIn = new AppAddIn() ;
		addIn.Start() ;
		Console.WriteLine( "[開始]" ) ;
		PrintRegistered( addIn.CommandManager ) ;

		addIn.CommandManager.RunMacro( "雲マーク" ) ;
		Command command = addIn.CommandManager.Commands.First() ;
		((ListParameterItem)Item( command , "形状" )).SelectedIndex = int.Parse( args[ 1 ] ) ;
		((DoubleParameterItem)Item( command , "ピッチ" )).Value = double.Parse( args[ 2 ] , CultureInfo.InvariantCulture ) ;
		((ListParameterItem)Item( command , "方向" )).SelectedIndex = int.Parse( args[ 3 ] ) ;
		((ListParameterItem)Item( command , "グループ化" )).SelectedIndex = int.Parse( args[ 4 ] ) ;

		Point2d[] points = args.Skip( 5 ).Select( ParsePoint ).ToArray() ;
		ShapeCollection shapes = addIn.ActiveDocument.CurrentDrawing.Shapes ;
		if ( args[ 0 ] == "shape" )
		{
			Shape source = ( points.Length == 2 ) ? (Shape)shapes.AddLine( points[ 0 ] , points[ 1 ] ) : shapes.AddPolyline( points ) ;
			PrintShapes( "[作図]" , shapes ) ;
			((ShapeParameterItem)Item( command , "図形" )).Pick( source ) ;
			PrintShapes( "[図形を選択]" , shapes ) ;
		}
		else
		{
			PointListParameterItem pointList = (PointListParameterItem)Item( command , "点列" ) ;
			foreach ( Point2d point in points )
			{
				pointList.Click( point ) ;
				PrintShapes( "[クリック " + Format( point ) + "]" , shapes ) ;
			}
			pointList.Finish() ;
			PrintShapes( "[点列を完了]" , shapes ) ;
		}

		addIn.CommandManager.EndCommand() ;
		PrintShapes( "[コマンド終了]" , shapes ) ;
		addIn.Stop() ;
		Console.WriteLine( "[終了]" ) ;
		PrintRegistered( addIn.CommandManager ) ;
		return 0 ;
	}

	#endregion

	#region 入力

	/// <summary>
	/// 名前でパラメータを探す
	/// </summary>
	private static ParameterItem Item( Command command , string name )
	{
		return command.ParameterGroups.SelectMany( group => group.Items ).First( item => item.Name == name ) ;
	}

	/// <summary>
	/// "X,Y" を点にする
	/// </summary>
	private static Point2d ParsePoint( string text )
	{
		string[] xy = text.Split( ',' ) ;
		return Geometry.CreatePoint( double.Parse( xy[ 0 ] , CultureInfo.InvariantCulture ) , double.Parse( xy[ 1 ] , CultureInfo.InvariantCulture ) ) ;
	}

	#endregion

	#region 表示

	/// <summary>
	/// 登録されているマクロとコマンド、パラメータを表示する
	/// </summary>
	private static void PrintRegistered( CommandManager manager )
	{
		Console.WriteLine( "マクロ: " + string.Join( ", " , manager.MacroNames.DefaultIfEmpty( "(なし)" ) ) ) ;
		Console.WriteLine( "コマンド: " + string.Join( ", " , manager.Commands.Select( command => command.Name + " (" + command.Title + ")" ).DefaultIfEmpty( "(なし)" ) ) ) ;
		foreach ( ParameterItem item in manager.Commands.SelectMany( command => command.ParameterGroups ).SelectMany( group => group.Items ) )
		{
			Console.WriteLine( "  " + item.Name + " = " + Value( item ) ) ;
		}
	}

	/// <summary>
	/// パラメータの値を文字列にする
	/// </summary>
	private static string Value( ParameterItem item )
	{
		if ( item.IsEmpty ) return "(空)" ;
		if ( item is ListParameterItem list ) return list.Items[ list.SelectedIndex ] ;
		return ((DoubleParameterItem)item).Value.ToString( CultureInfo.InvariantCulture ) ;
	}

	/// <summary>
	/// 図面の図形を表示する
	/// </summary>
	private static void PrintShapes( string title , System.Collections.Generic.IEnumerable<Shape> shapes , string indent = "  " )
	{
		if ( title != null ) Console.WriteLine( title ) ;
		foreach ( Shape shape in shapes )
		{
			switch ( shape )
			{
			case LineShape line : Console.WriteLine( indent + "線分 " + Format( line.StartPoint ) + " " + Format( line.EndPoint ) ) ; break ;
			case PolylineShape polyline : Console.WriteLine( indent + "連続線 " + Format( polyline.Points ) ) ; break ;
			case ArcShape arc : Console.WriteLine( indent + "円弧 中心 " + Format( arc.Center ) + " 半径 " + Format( arc.Radius ) + " 開始角 " + Format( arc.StartAngle ) + " 終了角 " + Format( arc.EndAngle ) ) ; break ;
			case BSplineCurveShape curve : Console.WriteLine( indent + "Bスプライン " + Format( curve.Points ) ) ; break ;
			case DrawGroupShape group :
				Console.WriteLine( indent + "グループ" ) ;
				PrintShapes( null , group.Shapes , indent + "  " ) ;
				break ;
			}
		}
	}

	/// <summary>
	/// 点列を文字列にする
	/// </summary>
	private static string Format( Point2d[] points )
	{
		return string.Join( " " , points.Select( Format ) ) ;
	}

	/// <summary>
	/// 点を文字列にする
	/// </summary>
	private static string Format( Point2d point )
	{
		return "(" + Format( point.X ) + "," + Format( point.Y ) + ")" ;
	}

	/// <summary>
	/// 数を小数 3 桁の文字列にする
	/// </summary>
	private static string Format( double value )
	{
		return value.ToString( "F3" , CultureInfo.InvariantCulture ) ;
	}

	#endregion
}

}
