/*
 * Adds a RootProCAD command, also reachable as a macro, that turns a line, a polyline or a point
 * list typed by the user into a chain of bumps: triangles, half-circles or B-spline curves laid
 * along each segment. Startup registers the command and its parameters, and the command's Begin
 * and End events attach and detach the ParameterChanged handler. That handler does the work. It
 * reads the shape, pitch, direction and grouping parameters. It shows a preview polyline while
 * points are still being entered. Once input is complete it builds the bumps inside one undo unit.
 * The preview polyline is the only state shared between calls, held in rubberBandShape.
 */
using System;
using System.AddIn;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;
using RootPro.RootProCAD.Render;

namespace RCAddInRevCloudCS
{

/// <summary>
/// アドインクラス
/// </summary>
[AddIn( "AppAddIn" , Version = "1.0" , Publisher = "" , Description = "" )]
public sealed class AppAddIn : ApplicationEntryPoint
{
	#region 列挙型

	/// <summary>
	/// 変形の種類
	/// </summary>
	private enum DeformType : int
	{
		/// <summary>
		/// These values must match the order of the items given to the shape list in AddParameters,
		/// because command_ParameterChanged casts SelectedIndex straight to this enum.
		/// </summary>
		Triangle = 0 ,
		Arc = 1 ,
		BSpline = 2 ,
		BSplineWave = 3 ,
	}

	/// <summary>
	/// パラメータID
	/// </summary>
	private enum ParameterID : int
	{
		/// <summary>
		/// These are the IDs passed to GetParameterItemByID. The shape and point-list IDs share one
		/// parameter group.
		/// </summary>
		DeformTypeParameterID = 0 ,
		PitchParameterID = 1 ,
		ReverseParameterID = 2 ,
		GroupParameterID = 3 ,
		ShapeParameterID = 4 ,
		PointListParameterID = 12 ,
	}

	/// <summary>
	/// パラメータグループID
	/// </summary>
	private enum ParameterGroupID : int
	{
		/// <summary>
		/// This is a position in ParameterGroups, not an ID. AddParameters adds five groups in
		/// order, and the shape group is the fifth one, at index 4.
		/// </summary>
		TargetGroupID = 4 ,
	}

	#endregion

	#region フィールド

	/// <summary>
	/// コマンド名
	/// </summary>
	private string RevCloudCommandName = "RootPro.AddIn.RevCloudCommand";

	/// <summary>
	/// Rubber Band 描画用の線分
	/// </summary>
	private PolylineShape rubberBandShape = null;

	#endregion

	#region 自動生成コード

	/// <summary>
	/// アドイン開始イベント
	/// </summary>
	public event System.EventHandler Startup ;

	/// <summary>
	/// アドイン終了イベント
	/// </summary>
	public event System.EventHandler Shutdown ;

	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	[System.Diagnostics.DebuggerNonUserCode]
	private void OnStartup()
	{
	}

	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	[System.Diagnostics.DebuggerNonUserCode]
	protected override void FinishInitialization()
	{
		// InternalStartup subscribes AppAddIn_Startup before Startup is raised, so the command is
		// registered during initialization.
		base.FinishInitialization() ;
		OnStartup() ;
		InternalStartup() ;
		if ( Startup != null )
		{
			Startup( this , EventArgs.Empty ) ;
		}
	}

	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	[System.Diagnostics.DebuggerNonUserCode]
	protected override void OnShutdown()
	{
		// Shutdown is raised before base.OnShutdown, so AppAddIn_Shutdown removes the macro and
		// the command first.
		if ( Shutdown != null )
		{
			Shutdown( this , EventArgs.Empty ) ;
		}
		base.OnShutdown() ;
	}

	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	[System.Diagnostics.DebuggerNonUserCode]
	protected override string PrimaryCookie
	{
		get { return "AppAddIn" ; }
	}

	#endregion

	#region イベント処理

	/// <summary>
	/// アドイン開始イベントハンドラ
	/// </summary>
	private void AppAddIn_Startup( object sender, EventArgs e )
	{
		// マクロコマンドを登録
		CommandManager.AddMacroCommand( "雲マーク" , new MacroCommandCallback( MacroCommand ) ) ;

		// コマンドを登録
		Command command = CommandManager.AddCommand( RevCloudCommandName , "雲マーク" ) ;

		// パラメータを登録
		AddParameters( command ) ;

		// イベントハンドラを登録
		command.Begin += new CommandBeginEventHandler( command_Begin ) ;
		// The parameter handler is attached in command_Begin and detached in command_End. This
		// means parameter edits are only handled while the command runs.
		command.End += new EventHandler( command_End ) ;
	}

	/// <summary>
	/// アドイン終了イベントハンドラ
	/// </summary>
	private void AppAddIn_Shutdown( object sender, EventArgs e )
	{
		// マクロコマンドを削除
		CommandManager.RemoveMacroCommand( new MacroCommandCallback( MacroCommand ) ) ;

		// コマンドを削除
		CommandManager.RemoveCommand( RevCloudCommandName ) ;
	}

	/// <summary>
	/// 自動生成コード
	/// </summary>
	private void InternalStartup()
	{
		Startup += new System.EventHandler( AppAddIn_Startup ) ;
		Shutdown += new System.EventHandler( AppAddIn_Shutdown ) ;
	}

	/// <summary>
	/// パラメータを追加
	/// </summary>
	/// <param name="command">コマンド</param>
	private void AddParameters( Command command )
	{
		// 変形の種類
		command.ParameterGroups.Add( ParameterItemType.List , (int)ParameterID.DeformTypeParameterID , "形状" ) ;
		// The cast holds because the item was just added as ParameterItemType.List under the same
		// ID.
		ListParameterItem listParameter = (ListParameterItem)command.GetParameterItemByID( (int)ParameterID.DeformTypeParameterID ) ;
		listParameter.Description = "雲マークの形状を設定します" ;
		listParameter.Items = new string[] { "三角形" , "半円" , "Bスプライン（山）" , "Bスプライン（波）" } ;
		// By default the shape list selects the "mountain" B-spline item, index 2.
		listParameter.SelectedIndex = (int)DeformType.BSpline ;

		// ピッチ
		command.ParameterGroups.Add( ParameterItemType.Double , (int)ParameterID.PitchParameterID , "ピッチ" ) ;
		DoubleParameterItem doubleParameter = (DoubleParameterItem)command.GetParameterItemByID( (int)ParameterID.PitchParameterID ) ;
		doubleParameter.Description = "雲マークのピッチを指定します" ;
		doubleParameter.Value = 10 ;
		// LastValue keeps the pitch the user last entered in place of resetting it to 10.
		doubleParameter.ValueSaveMode = ParameterValueSaveMode.LastValue ;

		// 変形の方向
		command.ParameterGroups.Add( ParameterItemType.List , (int)ParameterID.ReverseParameterID , "方向" ) ;
		listParameter = (ListParameterItem)command.GetParameterItemByID( (int)ParameterID.ReverseParameterID ) ;
		listParameter.Description = "雲マークの方向を設定します" ;
		listParameter.Items = new string[] { "右側" , "左側" } ;
		// Index 0 (right side) makes reverse false in command_ParameterChanged, which rotates the
		// bumps by -90 degrees.
		listParameter.SelectedIndex = 0 ;

		// 変形後の図形をグループ化するか？
		command.ParameterGroups.Add( ParameterItemType.List , (int)ParameterID.GroupParameterID , "グループ化" ) ;
		listParameter = (ListParameterItem)command.GetParameterItemByID( (int)ParameterID.GroupParameterID ) ;
		listParameter.Description = "変形後の図形をグループ化するか？" ;
		listParameter.Items = new string[] { "する" , "しない" } ;
		// Index 0 means grouping is on, since command_ParameterChanged sets group only when
		// SelectedIndex is 0.
		listParameter.SelectedIndex = 0 ;

		// 対象図形
		CommandParameterGroup targetGroup = command.ParameterGroups.Add( ParameterItemType.Shape , (int)ParameterID.ShapeParameterID , "図形" ) ;
		ShapeParameterItem shapeParameter = (ShapeParameterItem)command.GetParameterItemByID( (int)ParameterID.ShapeParameterID ) ;
		// Only lines and polylines can be picked, which matches the two cases RevCloudFromShape
		// converts to points.
		shapeParameter.ShapeTypeFilter = ShapeTypeFilters.Line | ShapeTypeFilters.Polyline ;
		shapeParameter.Description = "線分、又は連続線を指定します。" ;

		// 点列
		PointListParameterItem pointListParameter = (PointListParameterItem)targetGroup.Items.Add( ParameterItemType.PointList , (int)ParameterID.PointListParameterID , "点列" ) ;
		pointListParameter.Description = "点列を指定します。" ;
	}

	#endregion

	#region コマンドの挙動

	/// <summary>
	/// マクロコマンドハンドラ
	/// </summary>
	private void MacroCommand()
	{
		// アドインのコマンド実行
		CommandManager.ExecuteCommand( RevCloudCommandName ) ;
	}

	/// <summary>
	/// コマンド実行開始イベントハンドラ
	/// </summary>
	private void command_Begin( object sender, CommandBeginEventArgs e )
	{
		Command command = (Command)sender ;

		// パラメータ変更イベントハンドラを登録
		command.ParameterChanged += new CommandParameterChangedEventHandler( command_ParameterChanged ) ;
	}

	/// <summary>
	/// コマンド実行終了イベントハンドラ
	/// </summary>
	private void command_End( object sender, EventArgs e )
	{
		Command command = (Command)sender ;

		// パラメータ変更イベントハンドラを解除
		command.ParameterChanged -= new CommandParameterChangedEventHandler( command_ParameterChanged ) ;

		// Rubber Band を削除
		ClearRubberBand() ;
	}

	/// <summary>
	/// パラメータ変更イベントハンドラ
	/// </summary>
	private void command_ParameterChanged( object sender, CommandParameterChangedEventArgs e )
	{
		Command command = (Command)sender ;

		// Any empty parameter stops the handler with nothing drawn, so a cloud is built only once
		// every setting has a value.
		ListParameterItem listParameter = (ListParameterItem)command.GetParameterItemByID( (int)ParameterID.DeformTypeParameterID ) ;
		if ( listParameter.IsEmpty ) return ;
		DeformType deformType = (DeformType)listParameter.SelectedIndex ;

		DoubleParameterItem doubleParameter = (DoubleParameterItem)command.GetParameterItemByID( (int)ParameterID.PitchParameterID ) ;
		if ( doubleParameter.IsEmpty ) return ;
		double pitch = doubleParameter.Value ;

		listParameter = (ListParameterItem)command.GetParameterItemByID( (int)ParameterID.ReverseParameterID ) ;
		if ( listParameter.IsEmpty ) return ;
		bool reverse = ( listParameter.SelectedIndex != 0 ) ;

		listParameter = (ListParameterItem)command.GetParameterItemByID( (int)ParameterID.GroupParameterID ) ;
		if ( listParameter.IsEmpty ) return ;
		bool group = ( listParameter.SelectedIndex == 0 ) ;

		// プレビュー
		Shape target = null ;
		// Whichever item of the target group is current decides the source: a picked shape or a
		// typed point list.
		CommandParameterGroup targetGroup = command.ParameterGroups[ (int)ParameterGroupID.TargetGroupID ] ;
		ParameterItem parameterItem = targetGroup.Items[ targetGroup.CurrentIndex ] ;
		if ( parameterItem is ShapeParameterItem )
		{	// 図形選択パラメータ
			ShapeParameterItem shapeParameter = (ShapeParameterItem)parameterItem ;
			if ( shapeParameter.IsEmpty ) return ;
			target = shapeParameter.Shape.Shape ;
		}
		else
		{	// 点列選択パラメータ
			PointListParameterItem pointListParameter = (PointListParameterItem)parameterItem ;
			if ( pointListParameter.IsEmpty ) return ;
			// At least two points are needed to form one segment.
			if ( pointListParameter.Points.Length < 2 ) return ;
			if ( ! pointListParameter.Complete )
			{	// 点列選択中
				// While points are still being entered, only the preview polyline is updated and
				// nothing is created.
				DrawPointListRubberBand( pointListParameter.Points ) ;
				return ;
			}
		}
		// A pitch of zero or less gives no bumps, so the source is kept until a positive pitch is given.
		if ( pitch <= 0 ) return ;

		// 砂時計カーソル
		System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor ;

		// Rubber Band を削除
		ClearRubberBand() ;

		// 変形実行アンドゥ開始
		Document document = ActiveDocument ;
		// The source removal and all new bump shapes fall inside this one undo unit. The preview
		// is removed before it starts.
		document.UndoManager.BeginUndoUnit() ;

		bool succeeded = false ;
		if ( parameterItem is ShapeParameterItem )
		{	// 図形変形
			succeeded = RevCloudFromShape( target , deformType , pitch , reverse , group ) ;
		}
		else
		{	// 点列変形
			PointListParameterItem pointListParameter = (PointListParameterItem)parameterItem ;
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList() ;
			arrayList.AddRange( pointListParameter.Points ) ;
			succeeded = RevCloudPointList( arrayList , deformType , pitch , reverse , group ) ;
		}

		// 入力パラメータを空にする
		if ( succeeded )
		{
			// The handler is detached while the input is cleared, so that any ParameterChanged
			// raised by SetEmpty does not re-enter this method. It is then re-attached for the
			// next input.
			command.ParameterChanged -= new CommandParameterChangedEventHandler( command_ParameterChanged ) ;
			parameterItem.SetEmpty() ;
			command.ParameterChanged += new CommandParameterChangedEventHandler( command_ParameterChanged ) ;
		}

		// 変形実行アンドゥ終了
		document.UndoManager.EndUndoUnit() ;
	}

	/// <summary>
	/// 図形変形
	/// </summary>
	private bool RevCloudFromShape( Shape shape , DeformType deformType , double pitch , bool reverse , bool group )
	{
		// ★変形のための座標配列を作成する
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList() ;
		// A line gives its two endpoints and a polyline gives all its points. Any other shape
		// leaves the list empty, so the method returns false and nothing is removed.
		if ( shape is LineShape )
		{
			LineShape line = (LineShape)shape ;
			arrayList.Add( line.StartPoint ) ;
			arrayList.Add( line.EndPoint ) ;
		}
		else if ( shape is PolylineShape )
		{
			PolylineShape polyline = (PolylineShape)shape ;
			arrayList.AddRange( polyline.Points ) ;
		}

		bool succeeded = false ;
		// The source shape is removed only when it gave at least one segment.
		if ( 2 <= arrayList.Count )
		{
			// ★選択した図形は削除しておく
			shape.Drawing.Shapes.Remove( shape ) ;

			// ★雲マーク実行
			succeeded = RevCloudPointList( arrayList , deformType , pitch , reverse , group ) ;
		}
		return succeeded ;
	}

	/// <summary>
	/// 点列変形
	/// </summary>
	private bool RevCloudPointList( System.Collections.ArrayList points , DeformType deformType , double pitch , bool reverse , bool group )
	{
		Document document = ActiveDocument ;

		// 雲マーク配列
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList() ;

		// 連続線
		int count = points.Count ;
		// Consecutive points are paired, so n points give n-1 segments. For example, 4 points give
		// 3 segments, each filled by CreateDeformShape.
		for ( int pos = 0 ; pos < count - 1 ; pos++ )
		{
			// 座標
			Point2d point1 = Geometry.CreatePoint( ((Point2d)points[pos]).X , ((Point2d)points[pos]).Y ) ;
			Point2d point2 = Geometry.CreatePoint( ((Point2d)points[pos+1]).X , ((Point2d)points[pos+1]).Y ) ;

			// 雲マークを追加
			Shape[] cloud = CreateDeformShape( point1 , point2 , deformType , pitch , reverse ) ;
			if ( cloud != null )
			{
				arrayList.AddRange( cloud ) ;
			}
		}
		if ( group )
		{	// グループ化
			// AddDeformShape has already added each bump to the current drawing. This call only
			// gathers them into a group. Without grouping they stay as separate shapes.
			document.CurrentDrawing.Shapes.AddDrawGroup( (Shape[])arrayList.ToArray( typeof(Shape) ) , false ) ;
		}
		// This returns true even when no bump was created.
		return true ;
	}

	#endregion

	#region 雲マーク生成

	/// <summary>
	/// 雲マーク生成
	/// </summary>
	private Shape[] CreateDeformShape( Point2d point1 , Point2d point2 , DeformType deformType , double pitch , bool reverse )
	{
		double length = GetDistance( point1 , point2 ) ;
		int count = 0 ;
		// A segment no longer than the pitch gets a single bump spanning it. For example, with
		// length 8 and pitch 10, count is 1.
		if ( length <= pitch )
		{
			count = 1 ;
			pitch = length ;
		}
		else
		{
			// Otherwise the count is rounded down, so each bump is at least one pitch long. For
			// example, with length 25 and pitch 10, count is floor(2.5) = 2.
			count = (int)Math.Floor( length / pitch ) ;
			double space = length - ( count * pitch ) ;
			pitch = pitch + ( space / count ) ;
		}

		// The segment is split into count equal steps. Continuing the example with (0,0) to
		// (25,0), width is 12.5 and the bumps span 0–12.5 and 12.5–25.
		double width = ( point2.X - point1.X ) / count ;
		double height = ( point2.Y - point1.Y ) / count ;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList() ;
		for ( int pos = 0 ; pos < count ; pos++ )
		{
			double x1 = point1.X + pos * width ;
			double y1 = point1.Y + pos * height ;
			double x2 = point1.X + ( pos + 1 ) * width ;
			double y2 = point1.Y + ( pos + 1 ) * height ;
			Point2d newPoint1 = Geometry.CreatePoint( x1 , y1 ) ;
			Point2d newPoint2 = Geometry.CreatePoint( x2 , y2 ) ;

			Shape cloud = AddDeformShape( newPoint1 , newPoint2 , deformType , reverse ) ;
			if ( cloud != null )
			{
				arrayList.Add( cloud ) ;
			}
		}
		return (Shape[])arrayList.ToArray( typeof(Shape) ) ;
	}

	/// <summary>
	/// 雲マーク配置
	/// </summary>
	private Shape AddDeformShape( Point2d point1 , Point2d point2 , DeformType type , bool reverse )
	{
		double x1 = point1.X ;
		double y1 = point1.Y ;
		double x2 = point2.X ;
		double y2 = point2.Y ;
		double length = GetDistance( point1 , point2 ) ;
		double angle = GetAngle( point1 , point2 ) ;
		// Adding hAngle to the segment direction gives the perpendicular on the chosen side: -90
		// degrees when reverse is false and +90 when it is true.
		double hAngle = ( reverse ) ? 90 : -90 ;
		Document document = ActiveDocument ;
		Drawing drawing = document.CurrentDrawing ;
		// The midpoint and the quarter points are used as the apex or as spline control points by
		// the cases below.
		Point2d center = Geometry.CreatePoint( x1 + ( x2 - x1 ) / 2 , y1 + ( y2 - y1 ) / 2 ) ;
		Point2d pnt1 = Geometry.CreatePoint( x1 + ( x2 - x1 ) / 4 , y1 + ( y2 - y1 ) / 4 ) ;
		Point2d pnt2 = Geometry.CreatePoint( x1 + ( x2 - x1 ) * 3 / 4 , y1 + ( y2 - y1 ) * 3 / 4 ) ;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList() ;
		Shape cloud = null ;

		// 雲マーク
		switch( type )
		{
		case DeformType.Triangle :	// ▲
			{
				// The apex sits half the segment length off the midpoint. For (0,0) to (10,0) with
				// reverse false, the angle is 0 and the offset is -90, so the apex is (5,-5).
				center.X += length / 2 * Math.Cos( ( angle + hAngle ) * Math.PI / 180 ) ;
				center.Y += length / 2 * Math.Sin( ( angle + hAngle ) * Math.PI / 180 ) ;
				cloud = drawing.Shapes.AddPolyline( new Point2d[]{ point1 , center , point2 } ) ;
			}
			break;
		case DeformType.Arc :		// (
			{
				double startAngle = angle ;
				// This is a half circle on the segment as its diameter. Swapping start and end
				// angles between the two directions chooses which half of the circle is drawn.
				double endAngle = startAngle + 180 ;
				if ( reverse )
				{
					cloud = drawing.Shapes.AddArc( center , length / 2 , startAngle , endAngle ) ;
				}
				else
				{
					cloud = drawing.Shapes.AddArc( center , length / 2 , endAngle , startAngle ) ;
				}
			}
			break;
		case DeformType.BSplineWave :	// ∫
			{
				// The quarter point is pushed to one side and the three-quarter point to the
				// other, by length/4. For (0,0) to (8,0) with reverse false, this gives (2,-2) and
				// (6,2), an S-shaped control polygon through the midpoint.
				pnt1.X += length / 4 * Math.Cos( ( angle + hAngle ) * Math.PI / 180 ) ;
				pnt1.Y += length / 4 * Math.Sin( ( angle + hAngle ) * Math.PI / 180 ) ;
				pnt2.X += length / 4 * Math.Cos( ( angle - hAngle ) * Math.PI / 180 ) ;
				pnt2.Y += length / 4 * Math.Sin( ( angle - hAngle ) * Math.PI / 180 ) ;
				arrayList.Add( point1 ) ;
				arrayList.Add( pnt1 ) ;
				arrayList.Add( center ) ;
				arrayList.Add( pnt2 ) ;
				arrayList.Add( point2 ) ;
				cloud = drawing.Shapes.AddBSplineCurve( (Point2d[])arrayList.ToArray( typeof( Point2d ) ) , false ) ;
			}
			break;
		case DeformType.BSpline :	// ヽ
			{
				// Here angle is reused and now holds radians.
				angle = ( angle + hAngle ) * Math.PI / 180 ;
				// Both endpoints are moved sideways by length/2, giving a rectangular control
				// polygon. For (0,0) to (10,0) with reverse false, the points are (0,0), (0,-5),
				// (10,-5), (10,0).
				double x3 = x1 + length / 2 * Math.Cos( angle ) ;
				double y3 = y1 + length / 2 * Math.Sin( angle ) ;
				double x4 = x2 + length / 2 * Math.Cos( angle ) ;
				double y4 = y2 + length / 2 * Math.Sin( angle ) ;
				Point2d pnt3 = Geometry.CreatePoint( x3 , y3 ) ;
				Point2d pnt4 = Geometry.CreatePoint( x4 , y4 ) ;
				arrayList.Add( point1 ) ;
				arrayList.Add( pnt3 ) ;
				arrayList.Add( pnt4 ) ;
				arrayList.Add( point2 ) ;
				cloud = drawing.Shapes.AddBSplineCurve( (Point2d[])arrayList.ToArray( typeof( Point2d ) ) , false ) ;
			}
			break;
		}

		// cloud stays null only for a type with no case, and CreateDeformShape skips nulls.
		return cloud ;
	}

	/// <summary>
	/// 距離を求める
	/// </summary>
	private double GetDistance( Point2d point1 , Point2d point2 )
	{
		// This is the Euclidean distance. The order of the two points does not matter.
		return Math.Sqrt( Math.Pow( point1.X - point2.X , 2 ) + Math.Pow( point1.Y - point2.Y , 2 ) ) ;
	}

	/// <summary>
	/// 角度を求める
	/// </summary>
	private double GetAngle( Point2d point1 , Point2d point2 )
	{
		double dx = point2.X - point1.X ;
		double dy = point2.Y - point1.Y ;
		// Atan2 gives the direction from point1 to point2 in radians within -pi to pi, returned in
		// degrees. For example, (0,0) to (0,1) gives 90.
		double rdn = Math.Atan2( dy , dx ) ;
		return rdn * 180 / Math.PI ;
	}

	#endregion

	#region Rubber Band 描画

	/// <summary>
	/// 点列の Rubber Band を描画する
	/// </summary>
	/// <param name="points">点列</param>
	private void DrawPointListRubberBand( Point2d[] points )
	{
		// The first call adds a real polyline to the current drawing. Later calls only move its
		// points, so only one preview exists at a time.
		if ( rubberBandShape == null )
		{	// 線分を生成
			Document document = ActiveDocument ;
			Drawing drawing = document.CurrentDrawing ;
			rubberBandShape = drawing.Shapes.AddPolyline( points ) ;
		}
		else
		{	// 線分の座標を更新
			rubberBandShape.Points = points ;
		}
	}

	/// <summary>
	/// Rubber Band を削除する
	/// </summary>
	private void ClearRubberBand()
	{
		// The preview is a shape in the drawing, so it must be deleted explicitly. The field is
		// reset so that the next preview creates a new polyline.
		if ( rubberBandShape != null )
		{
			rubberBandShape.Delete() ;
			rubberBandShape = null ;
		}
	}

	#endregion
}

}
