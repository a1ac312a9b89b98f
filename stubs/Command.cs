// A stand-in for the host CAD program's command API (RootPro.RootProCAD.Command): macros, commands and
// their parameter items, with the members the add-in calls and the host's side of them (run a macro,
// end the command, pick a shape, click points). It is not the host's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using RootPro.RootProCAD.Geometry;

namespace RootPro.RootProCAD.Command
{

#region 列挙型

/// <summary>
/// パラメータの種類
/// </summary>
public enum ParameterItemType
{
	/// <summary>
	/// 一覧から選ぶ
	/// </summary>
	List ,
	/// <summary>
	/// 実数
	/// </summary>
	Double ,
	/// <summary>
	/// 図形
	/// </summary>
	Shape ,
	/// <summary>
	/// 点列
	/// </summary>
	PointList ,
}

/// <summary>
/// パラメータ値の保存方法
/// </summary>
public enum ParameterValueSaveMode
{
	/// <summary>
	/// 最後の値を保存する
	/// </summary>
	LastValue ,
}

/// <summary>
/// 選べる図形の種類
/// </summary>
[Flags]
public enum ShapeTypeFilters
{
	/// <summary>
	/// 線分
	/// </summary>
	Line = 1 ,
	/// <summary>
	/// 連続線
	/// </summary>
	Polyline = 2 ,
}

#endregion

#region デリゲートとイベント引数

/// <summary>
/// マクロコマンドの処理
/// </summary>
public delegate void MacroCommandCallback() ;

/// <summary>
/// コマンド開始イベントハンドラ
/// </summary>
public delegate void CommandBeginEventHandler( object sender , CommandBeginEventArgs e ) ;

/// <summary>
/// パラメータ変更イベントハンドラ
/// </summary>
public delegate void CommandParameterChangedEventHandler( object sender , CommandParameterChangedEventArgs e ) ;

/// <summary>
/// コマンド開始イベントの引数
/// </summary>
public class CommandBeginEventArgs : EventArgs
{
}

/// <summary>
/// パラメータ変更イベントの引数
/// </summary>
public class CommandParameterChangedEventArgs : EventArgs
{
}

#endregion

/// <summary>
/// コマンドマネージャ
/// </summary>
public class CommandManager
{
	#region フィールド

	/// <summary>
	/// 登録されたマクロコマンド
	/// </summary>
	private readonly Dictionary<string , MacroCommandCallback> macros = new Dictionary<string , MacroCommandCallback>() ;

	/// <summary>
	/// 登録されたコマンド
	/// </summary>
	private readonly List<Command> commands = new List<Command>() ;

	/// <summary>
	/// 実行中のコマンド
	/// </summary>
	private Command runningCommand = null ;

	#endregion

	#region プロパティ

	/// <summary>
	/// 登録されたマクロコマンドの名前
	/// </summary>
	public IEnumerable<string> MacroNames
	{
		get { return macros.Keys ; }
	}

	/// <summary>
	/// 登録されたコマンド
	/// </summary>
	public IEnumerable<Command> Commands
	{
		get { return commands ; }
	}

	#endregion

	#region アドインからの操作

	/// <summary>
	/// マクロコマンドを登録する
	/// </summary>
	public void AddMacroCommand( string name , MacroCommandCallback callback )
	{
		macros[ name ] = callback ;
	}

	/// <summary>
	/// マクロコマンドを削除する
	/// </summary>
	public void RemoveMacroCommand( MacroCommandCallback callback )
	{
		foreach ( string name in macros.Where( pair => pair.Value == callback ).Select( pair => pair.Key ).ToList() )
		{
			macros.Remove( name ) ;
		}
	}

	/// <summary>
	/// コマンドを登録する
	/// </summary>
	public Command AddCommand( string name , string title )
	{
		Command command = new Command( name , title ) ;
		commands.Add( command ) ;
		return command ;
	}

	/// <summary>
	/// コマンドを削除する
	/// </summary>
	public void RemoveCommand( string name )
	{
		commands.RemoveAll( command => command.Name == name ) ;
	}

	/// <summary>
	/// コマンドを実行する
	/// </summary>
	public void ExecuteCommand( string name )
	{
		runningCommand = commands.First( command => command.Name == name ) ;
		runningCommand.OnBegin() ;
	}

	#endregion

	#region ホスト側の操作

	/// <summary>
	/// マクロコマンドを名前で実行する
	/// </summary>
	public void RunMacro( string name )
	{
		macros[ name ]() ;
	}

	/// <summary>
	/// 実行中のコマンドを終了する
	/// </summary>
	public void EndCommand()
	{
		runningCommand.OnEnd() ;
		runningCommand = null ;
	}

	#endregion
}

/// <summary>
/// コマンド
/// </summary>
public class Command
{
	#region コンストラクタ

	/// <summary>
	/// コマンドを生成する
	/// </summary>
	internal Command( string name , string title )
	{
		Name = name ;
		Title = title ;
		ParameterGroups = new CommandParameterGroupCollection( this ) ;
	}

	#endregion

	#region プロパティとイベント

	/// <summary>
	/// コマンド名
	/// </summary>
	public string Name { get ; }

	/// <summary>
	/// 表示名
	/// </summary>
	public string Title { get ; }

	/// <summary>
	/// パラメータグループ
	/// </summary>
	public CommandParameterGroupCollection ParameterGroups { get ; }

	/// <summary>
	/// コマンド実行開始イベント
	/// </summary>
	public event CommandBeginEventHandler Begin ;

	/// <summary>
	/// コマンド実行終了イベント
	/// </summary>
	public event EventHandler End ;

	/// <summary>
	/// パラメータ変更イベント
	/// </summary>
	public event CommandParameterChangedEventHandler ParameterChanged ;

	#endregion

	#region メソッド

	/// <summary>
	/// ID でパラメータを探す（すべてのグループから）
	/// </summary>
	public ParameterItem GetParameterItemByID( int id )
	{
		return ParameterGroups.SelectMany( group => group.Items ).FirstOrDefault( item => item.ID == id ) ;
	}

	/// <summary>
	/// 実行開始イベントを発生させる
	/// </summary>
	internal void OnBegin()
	{
		Begin?.Invoke( this , new CommandBeginEventArgs() ) ;
	}

	/// <summary>
	/// 実行終了イベントを発生させる
	/// </summary>
	internal void OnEnd()
	{
		End?.Invoke( this , EventArgs.Empty ) ;
	}

	/// <summary>
	/// パラメータ変更イベントを発生させる
	/// </summary>
	internal void OnParameterChanged()
	{
		ParameterChanged?.Invoke( this , new CommandParameterChangedEventArgs() ) ;
	}

	#endregion
}

/// <summary>
/// コマンドのパラメータグループの集まり
/// </summary>
public class CommandParameterGroupCollection : List<CommandParameterGroup>
{
	#region フィールド

	/// <summary>
	/// グループを持つコマンド
	/// </summary>
	private readonly Command command ;

	#endregion

	#region コンストラクタ

	/// <summary>
	/// コマンドのグループの集まりを生成する
	/// </summary>
	internal CommandParameterGroupCollection( Command command )
	{
		this.command = command ;
	}

	#endregion

	#region メソッド

	/// <summary>
	/// パラメータを一つ持つグループを追加する
	/// </summary>
	public CommandParameterGroup Add( ParameterItemType type , int id , string name )
	{
		CommandParameterGroup group = new CommandParameterGroup( command ) ;
		group.Items.Add( type , id , name ) ;
		Add( group ) ;
		return group ;
	}

	#endregion
}

/// <summary>
/// パラメータグループ
/// </summary>
public class CommandParameterGroup
{
	#region コンストラクタ

	/// <summary>
	/// グループを生成する
	/// </summary>
	internal CommandParameterGroup( Command command )
	{
		Command = command ;
		Items = new ParameterItemCollection( this ) ;
	}

	#endregion

	#region プロパティ

	/// <summary>
	/// グループを持つコマンド
	/// </summary>
	internal Command Command { get ; }

	/// <summary>
	/// グループのパラメータ
	/// </summary>
	public ParameterItemCollection Items { get ; }

	/// <summary>
	/// 最後に入力されたパラメータの位置
	/// </summary>
	public int CurrentIndex { get ; internal set ; }

	#endregion
}

/// <summary>
/// グループのパラメータの集まり
/// </summary>
public class ParameterItemCollection : List<ParameterItem>
{
	#region フィールド

	/// <summary>
	/// パラメータを持つグループ
	/// </summary>
	private readonly CommandParameterGroup group ;

	#endregion

	#region コンストラクタ

	/// <summary>
	/// グループのパラメータの集まりを生成する
	/// </summary>
	internal ParameterItemCollection( CommandParameterGroup group )
	{
		this.group = group ;
	}

	#endregion

	#region メソッド

	/// <summary>
	/// 種類に応じたパラメータを追加する
	/// </summary>
	public ParameterItem Add( ParameterItemType type , int id , string name )
	{
		ParameterItem item ;
		switch ( type )
		{
		case ParameterItemType.List : item = new ListParameterItem() ; break ;
		case ParameterItemType.Double : item = new DoubleParameterItem() ; break ;
		case ParameterItemType.Shape : item = new ShapeParameterItem() ; break ;
		default : item = new PointListParameterItem() ; break ;
		}
		item.Group = group ;
		item.ID = id ;
		item.Name = name ;
		Add( item ) ;
		return item ;
	}

	#endregion
}

/// <summary>
/// パラメータ
/// </summary>
public abstract class ParameterItem
{
	#region プロパティ

	/// <summary>
	/// パラメータを持つグループ
	/// </summary>
	internal CommandParameterGroup Group { get ; set ; }

	/// <summary>
	/// パラメータID
	/// </summary>
	internal int ID { get ; set ; }

	/// <summary>
	/// パラメータ名
	/// </summary>
	public string Name { get ; internal set ; }

	/// <summary>
	/// 説明
	/// </summary>
	public string Description { get ; set ; }

	/// <summary>
	/// 値がまだ無いか
	/// </summary>
	public bool IsEmpty { get ; private set ; } = true ;

	#endregion

	#region メソッド

	/// <summary>
	/// 値を空にする
	/// </summary>
	public void SetEmpty()
	{
		Clear() ;
		Changed( true ) ;
	}

	/// <summary>
	/// 種類ごとの値を消す
	/// </summary>
	protected virtual void Clear()
	{
	}

	/// <summary>
	/// 値の変更を知らせる（このパラメータをグループの現在位置にする）
	/// </summary>
	protected void Changed( bool empty )
	{
		IsEmpty = empty ;
		Group.CurrentIndex = Group.Items.IndexOf( this ) ;
		Group.Command.OnParameterChanged() ;
	}

	#endregion
}

/// <summary>
/// 一覧から選ぶパラメータ
/// </summary>
public class ListParameterItem : ParameterItem
{
	#region フィールド

	/// <summary>
	/// 選ばれている位置
	/// </summary>
	private int selectedIndex ;

	#endregion

	#region プロパティ

	/// <summary>
	/// 選択肢
	/// </summary>
	public string[] Items { get ; set ; }

	/// <summary>
	/// 選ばれている位置
	/// </summary>
	public int SelectedIndex
	{
		get { return selectedIndex ; }
		set { selectedIndex = value ; Changed( false ) ; }
	}

	#endregion
}

/// <summary>
/// 実数のパラメータ
/// </summary>
public class DoubleParameterItem : ParameterItem
{
	#region フィールド

	/// <summary>
	/// 値
	/// </summary>
	private double value ;

	#endregion

	#region プロパティ

	/// <summary>
	/// 値
	/// </summary>
	public double Value
	{
		get { return value ; }
		set { this.value = value ; Changed( false ) ; }
	}

	/// <summary>
	/// 値の保存方法
	/// </summary>
	public ParameterValueSaveMode ValueSaveMode { get ; set ; }

	#endregion
}

/// <summary>
/// 選ばれた図形
/// </summary>
public class PickedShape
{
	#region プロパティ

	/// <summary>
	/// 図形
	/// </summary>
	public Shape Shape { get ; internal set ; }

	#endregion
}

/// <summary>
/// 図形を選ぶパラメータ
/// </summary>
public class ShapeParameterItem : ParameterItem
{
	#region プロパティ

	/// <summary>
	/// 選べる図形の種類
	/// </summary>
	public ShapeTypeFilters ShapeTypeFilter { get ; set ; }

	/// <summary>
	/// 選ばれた図形（空なら null）
	/// </summary>
	public PickedShape Shape { get ; private set ; }

	#endregion

	#region メソッド

	/// <summary>
	/// 図形を選ぶ（種類が ShapeTypeFilter に無ければ拒んで false を返す）
	/// </summary>
	public bool Pick( Shape shape )
	{
		ShapeTypeFilters kind = ( shape is LineShape ) ? ShapeTypeFilters.Line : ( shape is PolylineShape ) ? ShapeTypeFilters.Polyline : 0 ;
		if ( ( ShapeTypeFilter & kind ) == 0 ) return false ;
		Shape = new PickedShape { Shape = shape } ;
		Changed( false ) ;
		return true ;
	}

	/// <summary>
	/// 選ばれた図形を消す
	/// </summary>
	protected override void Clear()
	{
		Shape = null ;
	}

	#endregion
}

/// <summary>
/// 点列のパラメータ
/// </summary>
public class PointListParameterItem : ParameterItem
{
	#region フィールド

	/// <summary>
	/// 入力された点
	/// </summary>
	private readonly List<Point2d> points = new List<Point2d>() ;

	#endregion

	#region プロパティ

	/// <summary>
	/// 入力された点
	/// </summary>
	public Point2d[] Points
	{
		get { return points.ToArray() ; }
	}

	/// <summary>
	/// 点列の入力が完了したか
	/// </summary>
	public bool Complete { get ; private set ; }

	#endregion

	#region メソッド

	/// <summary>
	/// 点をクリックする（完了後や空にした後は新しい点列を始める）
	/// </summary>
	public void Click( Point2d point )
	{
		if ( Complete ) Clear() ;
		points.Add( point ) ;
		Changed( false ) ;
	}

	/// <summary>
	/// 点列の入力を完了する
	/// </summary>
	public void Finish()
	{
		Complete = true ;
		Changed( false ) ;
	}

	/// <summary>
	/// 点列を消す
	/// </summary>
	protected override void Clear()
	{
		points.Clear() ;
		Complete = false ;
	}

	#endregion
}

}
