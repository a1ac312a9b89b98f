/*
 * Follows the add-in through its life by means of the Host helpers. Starting it is expected to
 * register the macro, the command and parameters with defaults. Picking or clicking only turns
 * into cloud shapes after the macro runs. Ending the command or stopping the add-in is expected to
 * undo what was set up. Each test starts its own add-in, so no drawing or registration is shared
 * between tests.
 */
using System.Linq;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;
using Xunit;

namespace RCAddInRevCloudCS.Tests
{

/// <summary>
/// アドインの仕事ごとのテスト
/// </summary>
public class JobTests
{
	#region テスト

	/// <summary>
	/// 開始するとマクロとコマンド、既定値つきのパラメータが登録される
	/// </summary>
	[Fact]
	public void StartRegistersMacroCommandAndParameters()
	{
		AppAddIn addIn = Host.Start() ;

		// MacroNames is the stub dictionary's key list, so this sequence check holds only when
		// exactly one macro is registered.
		Assert.Equal( new[] { "雲マーク" } , addIn.CommandManager.MacroNames ) ;
		Command command = addIn.CommandManager.Commands.Single() ;
		Assert.Equal( "RootPro.AddIn.RevCloudCommand" , command.Name ) ;
		ListParameterItem type = Host.Item<ListParameterItem>( addIn , "形状" ) ;
		// Defaults are checked by label through Items[SelectedIndex], not by raw index.
		Assert.Equal( "Bスプライン（山）" , type.Items[ type.SelectedIndex ] ) ;
		Assert.Equal( 10 , Host.Item<DoubleParameterItem>( addIn , "ピッチ" ).Value ) ;
		ListParameterItem side = Host.Item<ListParameterItem>( addIn , "方向" ) ;
		Assert.Equal( "右側" , side.Items[ side.SelectedIndex ] ) ;
		ListParameterItem group = Host.Item<ListParameterItem>( addIn , "グループ化" ) ;
		Assert.Equal( "する" , group.Items[ group.SelectedIndex ] ) ;
		ShapeParameterItem shape = Host.Item<ShapeParameterItem>( addIn , "図形" ) ;
		Assert.Equal( ShapeTypeFilters.Line | ShapeTypeFilters.Polyline , shape.ShapeTypeFilter ) ;
		// 図形 and 点列 must share one group, in this order.
		Assert.Equal( new[] { "図形" , "点列" } , command.ParameterGroups.Single( g => g.Items.Contains( shape ) ).Items.Select( item => item.Name ) ) ;
	}

	/// <summary>
	/// マクロを実行するまでは選択しても何も起きず、実行後は雲マークになる
	/// </summary>
	[Fact]
	public void MacroRunsTheCommand()
	{
		AppAddIn addIn = Host.Start() ;
		// No macro has run yet, but the pick is still accepted, so the shape filter is already set
		// at start. The drawing must still hold just the drawn polyline.
		PolylineShape before = Host.Pick( addIn , 0 , 0 , 10 , 0 ) ;
		Assert.Equal( new Shape[] { before } , Host.Shapes( addIn ) ) ;

		addIn.CommandManager.RunMacro( "雲マーク" ) ;
		Host.Pick( addIn , 0 , 0 , 10 , 0 ) ;

		// With the defaults (B-spline, grouping on) a 10-long segment at pitch 10 gives one bump,
		// so the last shape is a group holding a single B-spline.
		Assert.IsType<BSplineCurveShape>( Assert.Single( Assert.IsType<DrawGroupShape>( Host.Shapes( addIn ).Last() ).Shapes ) ) ;
	}

	/// <summary>
	/// 選んだ線分は雲マークに置き換わり、選択が空になって次の線分も選べる
	/// </summary>
	[Fact]
	public void PickedLineBecomesCloud()
	{
		AppAddIn addIn = Host.Run( 0 ) ;
		ShapeParameterItem item = Host.Item<ShapeParameterItem>( addIn , "図形" ) ;
		// Two separate lines check that the item becomes empty after each pick, so a second pick
		// still takes effect. Each 20-long line at pitch 10 gives 2 bumps, 4 in all.
		foreach ( int y in new[] { 0 , 50 } )
		{
			LineShape line = Host.Shapes( addIn ).AddLine( Geometry.CreatePoint( 0 , y ) , Geometry.CreatePoint( 20 , y ) ) ;
			Assert.True( item.Pick( line ) ) ;

			Assert.DoesNotContain( line , Host.Shapes( addIn ) ) ;
			Assert.True( item.IsEmpty ) ;
		}
		Assert.Equal( 4 , Host.Shapes( addIn ).OfType<PolylineShape>().Count() ) ;
	}

	/// <summary>
	/// クリック中は一本の仮線が点を追い、完了すると仮線が消えて雲マークになる
	/// </summary>
	[Fact]
	public void ClickedPointsPreviewThenBecomeCloud()
	{
		AppAddIn addIn = Host.Run( 0 ) ;
		PointListParameterItem item = Host.Item<PointListParameterItem>( addIn , "点列" ) ;
		item.Click( Geometry.CreatePoint( 0 , 0 ) ) ;
		// A single click draws nothing; from the second click on, one preview polyline runs
		// through all clicked points.
		Assert.Empty( Host.Shapes( addIn ) ) ;
		item.Click( Geometry.CreatePoint( 10 , 0 ) ) ;
		item.Click( Geometry.CreatePoint( 10 , 10 ) ) ;
		Host.AssertPoints( Assert.IsType<PolylineShape>( Assert.Single( Host.Shapes( addIn ) ) ).Points , 0 , 0 , 10 , 0 , 10 , 10 ) ;

		// The preview goes away and one bump is drawn per segment. Going +X, the right side is -Y,
		// giving an apex at (5,-5). Going up, the right side is +X, giving an apex at (15,5).
		item.Finish() ;

		Assert.Equal( 2 , Host.Shapes( addIn ).Count ) ;
		Host.AssertPoints( ((PolylineShape)Host.Shapes( addIn )[ 0 ]).Points , 0 , 0 , 5 , -5 , 10 , 0 ) ;
		Host.AssertPoints( ((PolylineShape)Host.Shapes( addIn )[ 1 ]).Points , 10 , 0 , 15 , 5 , 10 , 10 ) ;
	}

	/// <summary>
	/// クリックした点が一つだけなら何も描かない
	/// </summary>
	[Fact]
	public void OneClickedPointDrawsNothing()
	{
		AppAddIn addIn = Host.Run( 0 ) ;
		PointListParameterItem item = Host.Item<PointListParameterItem>( addIn , "点列" ) ;
		item.Click( Geometry.CreatePoint( 0 , 0 ) ) ;
		// With only one point there is no segment, so finishing draws nothing.
		item.Finish() ;

		Assert.Empty( Host.Shapes( addIn ) ) ;
	}

	/// <summary>
	/// コマンドを終えると仮線が消え、その後の選択では何も起きない
	/// </summary>
	[Fact]
	public void EndingCommandRemovesPreviewAndHandler()
	{
		AppAddIn addIn = Host.Run( 0 ) ;
		PointListParameterItem item = Host.Item<PointListParameterItem>( addIn , "点列" ) ;
		item.Click( Geometry.CreatePoint( 0 , 0 ) ) ;
		item.Click( Geometry.CreatePoint( 10 , 0 ) ) ;

		// The preview from two clicks must be removed. Afterwards, a pick must leave the picked
		// polyline in place.
		addIn.CommandManager.EndCommand() ;
		Assert.Empty( Host.Shapes( addIn ) ) ;

		PolylineShape line = Host.Pick( addIn , 0 , 0 , 10 , 0 ) ;
		Assert.Equal( new Shape[] { line } , Host.Shapes( addIn ) ) ;
	}

	/// <summary>
	/// 終了するとマクロとコマンドが削除される
	/// </summary>
	[Fact]
	public void ShutdownRemovesMacroAndCommand()
	{
		AppAddIn addIn = Host.Start() ;

		// Stop calls OnShutdown, and both the macro and the command are expected to be gone.
		addIn.Stop() ;

		Assert.Empty( addIn.CommandManager.MacroNames ) ;
		Assert.Empty( addIn.CommandManager.Commands ) ;
	}

	#endregion
}

}
