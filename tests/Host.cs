/*
 * Plays the host and the user for the tests. Start makes and starts an add-in. Run also runs the
 * macro 雲マーク and sets the four options, so the command is live before any input arrives. Item
 * finds a parameter by name in the one registered command, and the other helpers work through it.
 * Pick draws a polyline and picks it through 図形. Points and AssertPoints turn a flat X,Y list into
 * points and compare against such a list.
 */
using System.Linq;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;
using Xunit;

namespace RCAddInRevCloudCS.Tests
{

/// <summary>
/// テストでホストと利用者の役をする
/// </summary>
internal static class Host
{
	#region アドインの操作

	/// <summary>
	/// アドインを生成して開始する
	/// </summary>
	public static AppAddIn Start()
	{
		AppAddIn addIn = new AppAddIn() ;
		addIn.Start() ;
		return addIn ;
	}

	/// <summary>
	/// アドインを開始し、マクロ 雲マーク を実行してオプションを設定する（ピッチ 10）
	/// </summary>
	public static AppAddIn Run( int type , int side = 0 , int group = 1 )
	{
		AppAddIn addIn = Start() ;
		addIn.CommandManager.RunMacro( "雲マーク" ) ;
		// Each setter goes through Changed, so each option set here raises the command's
		// ParameterChanged event once.
		Item<ListParameterItem>( addIn , "形状" ).SelectedIndex = type ;
		Item<DoubleParameterItem>( addIn , "ピッチ" ).Value = 10 ;
		Item<ListParameterItem>( addIn , "方向" ).SelectedIndex = side ;
		Item<ListParameterItem>( addIn , "グループ化" ).SelectedIndex = group ;
		return addIn ;
	}

	/// <summary>
	/// 名前でパラメータを探す
	/// </summary>
	public static T Item<T>( AppAddIn addIn , string name ) where T : ParameterItem
	{
		// Both Single calls throw unless there is exactly one command and exactly one item with
		// this name; after Stop removes the command, any lookup here fails.
		return (T)addIn.CommandManager.Commands.Single().ParameterGroups.SelectMany( group => group.Items ).Single( item => item.Name == name ) ;
	}

	/// <summary>
	/// 図面の図形
	/// </summary>
	public static ShapeCollection Shapes( AppAddIn addIn )
	{
		return addIn.ActiveDocument.CurrentDrawing.Shapes ;
	}

	/// <summary>
	/// 連続線を描いて 図形 に選び、選んだ連続線を返す
	/// </summary>
	public static PolylineShape Pick( AppAddIn addIn , params double[] xy )
	{
		// The polyline is added to the drawing before the pick, and the assert fails the test if
		// the 図形 filter rejects polylines.
		PolylineShape polyline = Shapes( addIn ).AddPolyline( Points( xy ) ) ;
		Assert.True( Item<ShapeParameterItem>( addIn , "図形" ).Pick( polyline ) ) ;
		return polyline ;
	}

	/// <summary>
	/// 座標の並びを点列にする
	/// </summary>
	public static Point2d[] Points( params double[] xy )
	{
		// Values are paired in order, and an odd trailing value is dropped by the integer
		// division: a list of 5 values gives 2 points.
		return Enumerable.Range( 0 , xy.Length / 2 ).Select( i => Geometry.CreatePoint( xy[ 2 * i ] , xy[ 2 * i + 1 ] ) ).ToArray() ;
	}

	#endregion

	#region 検証

	/// <summary>
	/// 点列が座標の並びと一致するか
	/// </summary>
	public static void AssertPoints( Point2d[] actual , params double[] xy )
	{
		// The count is checked first so the loop never reads past xy; precision 9 absorbs rounding
		// such as 35.0 / 3.
		Assert.Equal( xy.Length / 2 , actual.Length ) ;
		for ( int i = 0 ; i < actual.Length ; i++ )
		{
			Assert.Equal( xy[ 2 * i ] , actual[ i ].X , 9 ) ;
			Assert.Equal( xy[ 2 * i + 1 ] , actual[ i ].Y , 9 ) ;
		}
	}

	#endregion
}

}
