/*
 * Checks the cloud geometry: where one bump sits for each of the four forms, how pitch splits a
 * segment, how the left side mirrors the right, and how grouping gathers bumps. Every case starts
 * a fresh add-in at pitch 10. Cloud uses the right side and group index 1, so the drawn shapes
 * land directly on the drawing. Picked then reads them back in drawing order, with the picked
 * source no longer among them.
 */
using System.Linq;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;
using Xunit;

namespace RCAddInRevCloudCS.Tests
{

/// <summary>
/// 雲マークの規則のテスト
/// </summary>
public class RuleTests
{
	#region テスト

	/// <summary>
	/// 上向きの線分（右側は +X）での四つの形状の位置
	/// </summary>
	[Fact]
	public void FormsOnOneSegmentOnTheRight()
	{
		// The segment runs up from (0,0) to (0,10), so the right side is +X. Form 0 puts its apex
		// half the length out, at (5,5).
		Host.AssertPoints( ((PolylineShape)Cloud( 0 , 0 , 0 , 0 , 10 )[ 0 ]).Points , 0 , 0 , 5 , 5 , 0 , 10 ) ;

		// The arc is centred on the midpoint with radius 5 and runs counter-clockwise from 270 to
		// 90 through 0, the +X side.
		ArcShape arc = (ArcShape)Cloud( 1 , 0 , 0 , 0 , 10 )[ 0 ] ;
		Host.AssertPoints( new[] { arc.Center } , 0 , 5 ) ;
		Assert.Equal( 5 , arc.Radius , 9 ) ;
		Assert.Equal( 270 , arc.StartAngle , 9 ) ;
		Assert.Equal( 90 , arc.EndAngle , 9 ) ;

		// The B-spline offsets both ends by half the length. Form 3 makes an S through the
		// midpoint with ±2.5 offsets.
		Host.AssertPoints( ((BSplineCurveShape)Cloud( 2 , 0 , 0 , 0 , 10 )[ 0 ]).Points , 0 , 0 , 5 , 0 , 5 , 10 , 0 , 10 ) ;
		Host.AssertPoints( ((BSplineCurveShape)Cloud( 3 , 0 , 0 , 0 , 10 )[ 0 ]).Points , 0 , 0 , 2.5 , 2.5 , 0 , 5 , -2.5 , 7.5 , 0 , 10 ) ;
	}

	/// <summary>
	/// ピッチより長い線分は floor(長さ / ピッチ) 個で埋まり、ピッチ以下の線分は全長で一つになる
	/// </summary>
	[Fact]
	public void PitchRule()
	{
		// 35 > 10 gives floor(35/10) = 3 bumps of 35/3 ≈ 11.667 each, with apexes at -Y. The
		// 8-long upward leg is within the pitch, so it takes one full-length bump with its apex at
		// (35 + 8/2, 4) = (39,4).
		Shape[] cloud = Cloud( 0 , 0 , 0 , 35 , 0 , 35 , 8 ) ;

		Assert.Equal( 4 , cloud.Length ) ;
		double step = 35.0 / 3 ;
		for ( int i = 0 ; i < 3 ; i++ )
		{
			Host.AssertPoints( ((PolylineShape)cloud[ i ]).Points , i * step , 0 , ( i + 0.5 ) * step , -step / 2 , ( i + 1 ) * step , 0 ) ;
		}
		Host.AssertPoints( ((PolylineShape)cloud[ 3 ]).Points , 35 , 0 , 39 , 4 , 35 , 8 ) ;
	}

	/// <summary>
	/// 左側は右側と反対の側に出る
	/// </summary>
	[Theory]
	[InlineData( 0 )]
	[InlineData( 1 )]
	[InlineData( 2 )]
	[InlineData( 3 )]
	public void LeftMirrorsRight( int type )
	{
		Shape right = Cloud( type , 0 , 0 , 10 , 0 ).Single() ;
		// The same segment along the X axis, with side index 1.
		Shape left = Picked( Host.Run( type , side : 1 ) , 0 , 0 , 10 , 0 ).Single() ;

		if ( right is ArcShape arc )
		{
			// On the left, the start and end angles are swapped: left start equals right end, and
			// left end equals right start.
			Assert.Equal( new[] { arc.EndAngle , arc.StartAngle } , new[] { ((ArcShape)left).StartAngle , ((ArcShape)left).EndAngle } ) ;
			return ;
		}
		// Mirroring across the X axis negates every Y.
		double[] mirrored = Points( right ).SelectMany( p => new[] { p.X , -p.Y } ).ToArray() ;
		Assert.Contains( mirrored , y => y != 0 ) ;
		Host.AssertPoints( Points( left ) , mirrored ) ;
	}

	/// <summary>
	/// する は全線分のすべての山を一つのグループに、しない は図面にそのまま置く
	/// </summary>
	[Fact]
	public void GroupingHoldsEveryBump()
	{
		// With group index 0, the three bumps (2 on the 20-long leg, 1 on the 10-long leg) must be
		// the only drawing shape, held as one group. With Cloud's default grouping the same three
		// polylines sit directly on the drawing.
		AppAddIn grouped = Host.Run( 0 , group : 0 ) ;
		Host.Pick( grouped , 0 , 0 , 20 , 0 , 20 , 10 ) ;
		DrawGroupShape group = Assert.IsType<DrawGroupShape>( Assert.Single( Host.Shapes( grouped ) ) ) ;
		Assert.Equal( 3 , group.Shapes.OfType<PolylineShape>().Count() ) ;

		Assert.Equal( 3 , Cloud( 0 , 0 , 0 , 20 , 0 , 20 , 10 ).OfType<PolylineShape>().Count() ) ;
	}

	/// <summary>
	/// 一点だけの連続線を選んでも図面は変わらず、選択も残る
	/// </summary>
	[Fact]
	public void OnePointPolylineChangesNothing()
	{
		AppAddIn addIn = Host.Run( 0 ) ;
		// A single-point polyline is still accepted, but the drawing is unchanged and the
		// selection keeps holding it, unlike a line that becomes a cloud.
		PolylineShape polyline = Host.Pick( addIn , 5 , 5 ) ;

		Assert.Equal( new Shape[] { polyline } , Host.Shapes( addIn ) ) ;
		Assert.Same( polyline , Host.Item<ShapeParameterItem>( addIn , "図形" ).Shape.Shape ) ;
	}

	#endregion

	#region ヘルパー

	/// <summary>
	/// 右側・しない・ピッチ 10 で連続線を選び、描かれた図形を返す
	/// </summary>
	private static Shape[] Cloud( int type , params double[] xy )
	{
		// A new add-in for each call keeps shapes from earlier calls out of the result.
		return Picked( Host.Run( type ) , xy ) ;
	}

	/// <summary>
	/// 連続線を選び、描かれた図形を返す
	/// </summary>
	private static Shape[] Picked( AppAddIn addIn , params double[] xy )
	{
		Host.Pick( addIn , xy ) ;
		// ToArray takes a snapshot, so later changes to the drawing do not alter the result.
		return Host.Shapes( addIn ).ToArray() ;
	}

	/// <summary>
	/// 連続線または B スプラインの点列
	/// </summary>
	private static Point2d[] Points( Shape shape )
	{
		// The cast throws for an ArcShape, so callers handle arcs before calling this.
		return ( shape is PolylineShape polyline ) ? polyline.Points : ((BSplineCurveShape)shape).Points ;
	}

	#endregion
}

}
