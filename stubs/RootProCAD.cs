// A stand-in for the host CAD program's add-in API (RootPro.RootProCAD): the entry base class, the
// document, the drawing and its shapes, with the members the add-in calls and the host's side of them
// (start, shut down, draw a line, read back the shapes). It is not the host's own code; undo is
// plain.
using System;
using System.Collections.Generic;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace RootPro.RootProCAD
{

/// <summary>
/// アドインのエントリポイントの基底クラス
/// </summary>
public abstract class ApplicationEntryPoint
{
	#region プロパティ

	/// <summary>
	/// コマンドマネージャ
	/// </summary>
	public CommandManager CommandManager { get ; } = new CommandManager() ;

	/// <summary>
	/// アクティブなドキュメント
	/// </summary>
	public Document ActiveDocument { get ; } = new Document() ;

	/// <summary>
	/// アドインの識別子
	/// </summary>
	protected abstract string PrimaryCookie { get ; }

	#endregion

	#region ホスト側の操作

	/// <summary>
	/// アドインを開始する
	/// </summary>
	public void Start()
	{
		FinishInitialization() ;
	}

	/// <summary>
	/// アドインを終了する
	/// </summary>
	public void Stop()
	{
		OnShutdown() ;
	}

	#endregion

	#region オーバーライド可能なメソッド

	/// <summary>
	/// 初期化の完了時に呼ばれる
	/// </summary>
	protected virtual void FinishInitialization()
	{
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	protected virtual void OnShutdown()
	{
	}

	#endregion
}

/// <summary>
/// ドキュメント
/// </summary>
public class Document
{
	#region プロパティ

	/// <summary>
	/// アンドゥマネージャ
	/// </summary>
	public UndoManager UndoManager { get ; } = new UndoManager() ;

	/// <summary>
	/// 現在の図面
	/// </summary>
	public Drawing CurrentDrawing { get ; } = new Drawing() ;

	#endregion
}

/// <summary>
/// アンドゥマネージャ（履歴は持たない）
/// </summary>
public class UndoManager
{
	#region メソッド

	/// <summary>
	/// アンドゥ単位を開始する
	/// </summary>
	public void BeginUndoUnit()
	{
	}

	/// <summary>
	/// アンドゥ単位を終了する
	/// </summary>
	public void EndUndoUnit()
	{
	}

	#endregion
}

/// <summary>
/// 図面
/// </summary>
public class Drawing
{
	#region コンストラクタ

	/// <summary>
	/// 図面を生成する
	/// </summary>
	public Drawing()
	{
		Shapes = new ShapeCollection( this ) ;
	}

	#endregion

	#region プロパティ

	/// <summary>
	/// 図面上の図形
	/// </summary>
	public ShapeCollection Shapes { get ; }

	#endregion
}

/// <summary>
/// 図面上の図形の集まり
/// </summary>
public class ShapeCollection : List<Shape>
{
	#region フィールド

	/// <summary>
	/// 図形を持つ図面
	/// </summary>
	private readonly Drawing drawing ;

	#endregion

	#region コンストラクタ

	/// <summary>
	/// 図面の図形の集まりを生成する
	/// </summary>
	internal ShapeCollection( Drawing drawing )
	{
		this.drawing = drawing ;
	}

	#endregion

	#region 図形の追加

	/// <summary>
	/// 線分を追加する
	/// </summary>
	public LineShape AddLine( Point2d startPoint , Point2d endPoint )
	{
		return Put( new LineShape { StartPoint = startPoint , EndPoint = endPoint } ) ;
	}

	/// <summary>
	/// 連続線を追加する
	/// </summary>
	public PolylineShape AddPolyline( Point2d[] points )
	{
		return Put( new PolylineShape { Points = points } ) ;
	}

	/// <summary>
	/// 円弧を追加する（開始角から終了角へ反時計回り、角度は度）
	/// </summary>
	public ArcShape AddArc( Point2d center , double radius , double startAngle , double endAngle )
	{
		return Put( new ArcShape { Center = center , Radius = radius , StartAngle = startAngle , EndAngle = endAngle } ) ;
	}

	/// <summary>
	/// B スプライン曲線を追加する（フラグはこの代替では扱わない）
	/// </summary>
	public BSplineCurveShape AddBSplineCurve( Point2d[] points , bool flag )
	{
		return Put( new BSplineCurveShape { Points = points } ) ;
	}

	/// <summary>
	/// 図形をグループにまとめる（フラグはこの代替では扱わない）
	/// </summary>
	public DrawGroupShape AddDrawGroup( Shape[] shapes , bool flag )
	{
		RemoveAll( shape => Array.IndexOf( shapes , shape ) >= 0 ) ;
		return Put( new DrawGroupShape { Shapes = shapes } ) ;
	}

	/// <summary>
	/// 図形を図面に置く
	/// </summary>
	private T Put<T>( T shape ) where T : Shape
	{
		shape.Drawing = drawing ;
		Add( shape ) ;
		return shape ;
	}

	#endregion
}

/// <summary>
/// 図形
/// </summary>
public abstract class Shape
{
	#region プロパティ

	/// <summary>
	/// 図形を持つ図面
	/// </summary>
	public Drawing Drawing { get ; internal set ; }

	#endregion

	#region メソッド

	/// <summary>
	/// 図形を削除する
	/// </summary>
	public void Delete()
	{
		Drawing.Shapes.Remove( this ) ;
	}

	#endregion
}

/// <summary>
/// 線分
/// </summary>
public class LineShape : Shape
{
	#region プロパティ

	/// <summary>
	/// 始点
	/// </summary>
	public Point2d StartPoint { get ; set ; }

	/// <summary>
	/// 終点
	/// </summary>
	public Point2d EndPoint { get ; set ; }

	#endregion
}

/// <summary>
/// 連続線
/// </summary>
public class PolylineShape : Shape
{
	#region プロパティ

	/// <summary>
	/// 点列
	/// </summary>
	public Point2d[] Points { get ; set ; }

	#endregion
}

/// <summary>
/// 円弧
/// </summary>
public class ArcShape : Shape
{
	#region プロパティ

	/// <summary>
	/// 中心
	/// </summary>
	public Point2d Center { get ; set ; }

	/// <summary>
	/// 半径
	/// </summary>
	public double Radius { get ; set ; }

	/// <summary>
	/// 開始角（度）
	/// </summary>
	public double StartAngle { get ; set ; }

	/// <summary>
	/// 終了角（度）
	/// </summary>
	public double EndAngle { get ; set ; }

	#endregion
}

/// <summary>
/// B スプライン曲線
/// </summary>
public class BSplineCurveShape : Shape
{
	#region プロパティ

	/// <summary>
	/// 制御点
	/// </summary>
	public Point2d[] Points { get ; set ; }

	#endregion
}

/// <summary>
/// 図形のグループ
/// </summary>
public class DrawGroupShape : Shape
{
	#region プロパティ

	/// <summary>
	/// グループの図形
	/// </summary>
	public Shape[] Shapes { get ; set ; }

	#endregion
}

}
