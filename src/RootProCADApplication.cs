/*
 * Registers a "雲マーク" macro and command with the RootProCAD command manager at startup and removes
 * both at shutdown. The command gathers a bump shape, a pitch, a side, a grouping choice, and
 * either a line/polyline or a typed point list, and command_ParameterChanged re-reads all of them
 * on every change. Once every input is filled, each segment of the source path is cut into equal
 * spans close to the pitch, and each span is replaced by a triangle, half-circle arc or B-spline
 * bump added to the current drawing inside one undo unit. While a point list is still being
 * entered, a single preview polyline kept in rubberBandShape shows it, and it is deleted before
 * drawing and when the command ends.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Security;
using Microsoft.Win32;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Object;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace RCAddInRevCloudCS
{
    public sealed partial class RootProCADApplication
    {
        /// <summary>
        /// The same name is used to create, run and remove the command, so all three calls must
        /// agree on it.
        /// </summary>
        private string RevCloudCommandName = "RootPro.AddIn.RevCloudCommand";
        /// <summary>
        /// Preview polyline for an unfinished point list; null whenever no preview is in the
        /// drawing.
        /// </summary>
        private PolylineShape rubberBandShape = null;

        #region VSTO generated code

        /// <summary>
        /// The parameters are added before Begin and End are hooked, so they already exist whenever
        /// the command starts.
        /// </summary>
        private void RootProCADApplication_Startup(object sender, System.EventArgs e)
        {
            CommandManager.AddMacroCommand("雲マーク", new MacroCommandCallback(MacroCommand));
            Command command = CommandManager.AddCommand(RevCloudCommandName, "雲マーク");

            AddParameters(command);
            command.Begin += new CommandBeginEventHandler(command_Begin);
            command.End += new System.EventHandler(command_End);
        }

        private void RootProCADApplication_Shutdown(object sender, System.EventArgs e)
        {
            // Registration is undone in the same order as it was made: the macro first, then the
            // named command.
            CommandManager.RemoveMacroCommand(new MacroCommandCallback(MacroCommand));
            CommandManager.RemoveCommand(RevCloudCommandName);
        }

        /// <summary>
        /// FinishInitialization calls this before it raises Startup, so the handlers attached here
        /// receive that same raise.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(RootProCADApplication_Startup);
            this.Shutdown += new System.EventHandler(RootProCADApplication_Shutdown);
        }

        #endregion

        /// <summary>
        /// IDs 0 to 4 are the ones command_ParameterChanged reads back; group 4 holds the shape
        /// item and the point list item (ID 12) as alternatives.
        /// </summary>
        private void AddParameters(Command command)
        {
            command.ParameterGroups.Add(ParameterItemType.ListParameterItem, 0, "形状");
            ListParameterItem parameter = (ListParameterItem)command.GetParameterItemByID(0);
            parameter.Description = "雲マークの形状を設定します";
            parameter.Items = new string[] {
						"三角形",
						"半円",
						"Bスプライン（山）",
						"Bスプライン（波）" };
            // The list order matches DeformType (Triangle 0, Arc 1, BSpline 2, BSplineWave 3), so
            // the default is the "Bスプライン（山）" entry and the cast from SelectedIndex stays valid.
            parameter.SelectedIndex = (int)DeformType.BSpline;

            command.ParameterGroups.Add(ParameterItemType.DoubleParameterItem, 1, "ピッチ");
            DoubleParameterItem dblParameter = (DoubleParameterItem)command.GetParameterItemByID(1);
            dblParameter.Description = "雲マークのピッチを指定します";
            dblParameter.Value = 10.0;
            dblParameter.ValueSaveMode = ParameterValueSaveMode.SaveLocalValue;

            command.ParameterGroups.Add(ParameterItemType.ListParameterItem, 2, "方向");
            parameter = (ListParameterItem)command.GetParameterItemByID(2);
            parameter.Description = "雲マークの方向を設定します";
            parameter.Items = new string[] { "右側", "左側" };
            // Index 0 ("右側") later becomes reverse = false, and index 1 becomes reverse = true.
            parameter.SelectedIndex = 0;

            command.ParameterGroups.Add(ParameterItemType.ListParameterItem, 3, "グループ化");
            parameter = (ListParameterItem)command.GetParameterItemByID(3);
            parameter.Description = "変形後の図形をグループ化するか？";
            parameter.Items = new string[] { "する", "しない" };
            parameter.SelectedIndex = 0;

            // The returned group is kept so the point list item can be added to it as the
            // alternative to picking a shape.
            CommandParameterGroup group = command.ParameterGroups.Add(ParameterItemType.ShapeGroupParameterItem, 4, "図形");
            ShapeParameterItem shapeParameter = (ShapeParameterItem)command.GetParameterItemByID(4);
            // Only lines and polylines are accepted, which are the two types RevCloudFromShape
            // turns into points.
            shapeParameter.ShapeTypeFilter = ShapeTypeFilters.LineShapeFilter | ShapeTypeFilters.PolylineShapeFilter;
            shapeParameter.Description = "線分、又は連続線を指定します。";

            PointListParameterItem pointListParameter = (PointListParameterItem)group.Items.Add(ParameterItemType.PointListParameterItem, (int)ParameterID.PointListParameterID, "点列");
            pointListParameter.Description = "点列を指定します。";
        }

        private void MacroCommand()
        {
            CommandManager.ExecuteCommand(RevCloudCommandName);
        }

        /// <summary>
        /// ParameterChanged is attached only while the command runs; command_End detaches it again.
        /// </summary>
        private void command_Begin(object sender, CommandBeginEventArgs e)
        {
            Command command = (Command)sender;
            command.ParameterChanged += new CommandParameterChangedEventHandler(command_ParameterChanged);
        }

        private void command_End(object sender, EventArgs e)
        {
            Command command = (Command)sender;
            // A new delegate for the same method and instance compares equal to the one attached
            // in command_Begin, so this removes that subscription.
            command.ParameterChanged -= new CommandParameterChangedEventHandler(command_ParameterChanged);
            // Drops any preview left behind when the command ends with an unfinished point list.
            ClearRubberBand();
        }

        /// <summary>
        /// Member order must stay in step with the item list in AddParameters, since list indexes
        /// are cast straight to this type.
        /// </summary>
        private enum DeformType
        {
            Triangle,
            Arc,
            BSpline,
            BSplineWave,
        }

        private enum ParameterID
        {
            PointListParameterID = 12,
        }

        /// <summary>
        /// Returns quietly until every parameter has a value, so it can run on each partial edit.
        /// With an unfinished point list of two or more points it only refreshes the preview.
        /// Otherwise it replaces the source with bumps and empties the source input for the next
        /// pick.
        /// </summary>
        private void command_ParameterChanged(object sender, CommandParameterChangedEventArgs e)
        {
            Command command = (Command)sender;

            ListParameterItem list = (ListParameterItem)command.GetParameterItemByID(0);
            if (list.IsEmpty)
                return;
            DeformType deformType = (DeformType)list.SelectedIndex;
            DoubleParameterItem dblParameter = (DoubleParameterItem)command.GetParameterItemByID(1);
            if (dblParameter.IsEmpty)
                return;
            double pitch = dblParameter.Value;

            list = (ListParameterItem)command.GetParameterItemByID(2);
            if (list.IsEmpty)
                return;
            bool reverse = (list.SelectedIndex != 0);	// 右側の指定が０

            list = (ListParameterItem)command.GetParameterItemByID(3);
            if (list.IsEmpty)
                return;
            bool group = (list.SelectedIndex == 0);      // する:図形をグループ化指定が０

            Shape shape = null;
            CommandParameterGroup pgroup = command.ParameterGroups[4];

            // CurrentIndex tells which alternative of group 4 is active, a picked shape or a typed
            // point list.
            ParameterItem shapeOrPointParameter = pgroup.Items[pgroup.CurrentIndex];
            if (shapeOrPointParameter is ShapeParameterItem)
            {
                ShapeParameterItem shapeParameter = (ShapeParameterItem)shapeOrPointParameter;
                if (shapeParameter.IsEmpty)
                    return;
                shape = shapeParameter.Shape.Shape;
            }
            else
            {
                PointListParameterItem pointListParameter = (PointListParameterItem)shapeOrPointParameter;
                if (pointListParameter.IsEmpty)
                    return;
                // Fewer than two points make no segment, so neither a preview nor a cloud is
                // drawn.
                if (pointListParameter.Points.Length < 2)
                    return;
                if (!pointListParameter.Complete)
                {
                    // Only the preview is refreshed while the list is still being typed; drawing
                    // waits for Complete.
                    DrawPointListRubberBand(pointListParameter.Points);
                    return;
                }
            }
            // A pitch of zero or less gives no bumps, so the source is kept until a positive pitch is given.
            if (pitch <= 0)
                return;

            // カーソルを待機表示に変更します
            Cursor.Current = Cursors.WaitCursor;
            // The preview is deleted before the undo unit opens, so it is not left next to the
            // finished cloud.
            ClearRubberBand();

            Document document = this.ActiveDocument;
            // Removing the source and adding every bump and the group fall between Begin and End,
            // so one undo reverts them all.
            document.UndoManager.BeginUndoUnit();
            bool succeeded = false;
            if (shapeOrPointParameter is ShapeParameterItem)
            {
                succeeded = RevCloudFromShape(shape, deformType, pitch, reverse, group);
            }
            else
            {
                PointListParameterItem pointListParameter = (PointListParameterItem)shapeOrPointParameter;
                // The points are copied into an ArrayList because RevCloudPointList takes the same
                // type on the shape path.
                ArrayList points = new ArrayList();
                points.AddRange(pointListParameter.Points);
                succeeded = RevCloudPointList(points, deformType, pitch, reverse, group);
            }
            // False only comes from RevCloudFromShape when the shape gave fewer than two points;
            // in that case the input is kept.
            if (succeeded)
            {
                // The handler is detached around SetEmpty so any ParameterChanged raised by
                // clearing the input cannot re-enter this method.
                command.ParameterChanged -= new CommandParameterChangedEventHandler(command_ParameterChanged);
                shapeOrPointParameter.SetEmpty();
                command.ParameterChanged += new CommandParameterChangedEventHandler(command_ParameterChanged);
            }
            document.UndoManager.EndUndoUnit();
        }

        /// <summary>
        /// A line gives its two end points and a polyline all its vertices; any other type gives
        /// none and returns false with nothing removed. The source shape is removed only once it
        /// yields a segment, just before its bumps are drawn.
        /// </summary>
        private bool RevCloudFromShape(Shape shape, DeformType deformType, double pitch, bool reverse, bool group)
        {
            ArrayList points = new ArrayList();
            if (shape is LineShape)
            {
                LineShape line = (LineShape)shape;
                points.Add(line.StartPoint);
                points.Add(line.EndPoint);
            }
            else if (shape is PolylineShape)
            {
                PolylineShape polyline = (PolylineShape)shape;
                points.AddRange(polyline.Points);
            }

            bool succeeded = false;
            if (points.Count >= 2)
            {
                shape.Drawing.Shapes.Remove(shape);
                succeeded = RevCloudPointList(points, deformType, pitch, reverse, group);
            }
            return succeeded;
        }

        /// <summary>
        /// Each neighbouring pair of points is one segment, so n points give n - 1 segments. The
        /// bumps are already in the drawing when they return, so grouping is optional. It returns
        /// true even if no bump was made.
        /// </summary>
        private bool RevCloudPointList(ArrayList points, DeformType deformType, double pitch, bool reverse, bool group)
        {
            Document document = this.ActiveDocument;

            ArrayList drawnShapes = new ArrayList();
            int pointCnt = points.Count;
            for (int i = 0; i < pointCnt - 1; i++)
            {
                Point2d p1 = Geometry.CreatePoint(((Point2d)points[i]).X, ((Point2d)points[i]).Y);
                Point2d p2 = Geometry.CreatePoint(((Point2d)points[i + 1]).X, ((Point2d)points[i + 1]).Y);
                Shape[] shapes = CreateDeformShape(p1, p2, deformType, pitch, reverse);
                if (shapes != null)
                {
                    drawnShapes.AddRange(shapes);
                }
            }
            if (group)
            {
                document.CurrentDrawing.Shapes.AddDrawGroup((Shape[])drawnShapes.ToArray(typeof(Shape)), false);
            }
            return true;
        }

        /// <summary>
        /// Splits the segment into n equal spans. For example, dist 35 and pitch 10 give n =
        /// floor(3.5) = 3, and each span is 35 / 3 ≈ 11.67. When pitch ≥ dist, as with dist 8 and
        /// pitch 10, or with coincident points, n is 1 and one span covers the whole segment.
        /// </summary>
        private Shape[] CreateDeformShape(Point2d point1, Point2d point2, DeformType deformType, double pitch, bool reverse)
        {
            double dist = GetDistance(point1, point2);
            int n = 0;
            if (pitch >= dist)
            {
                n = 1;
                pitch = dist;
            }
            else
            {
                n = (int)Math.Floor(dist / pitch);
                double def = dist - pitch * n;
                pitch = pitch + def / n;
            }
            double dx = (point2.X - point1.X) / n;
            double dy = (point2.Y - point1.Y) / n;

            ArrayList shapes = new ArrayList();
            for (int i = 0; i < n; i++)
            {
                // Each end is computed from point1 plus a multiple of the step rather than summed
                // step by step, so the last span ends at point2 up to rounding.
                double x1 = point1.X + i * dx;
                double y1 = point1.Y + i * dy;
                double x2 = point1.X + (i + 1) * dx;
                double y2 = point1.Y + (i + 1) * dy;
                Point2d p1 = Geometry.CreatePoint(x1, y1);
                Point2d p2 = Geometry.CreatePoint(x2, y2);
                Shape shape = AddDeformShape(p1, p2, deformType, reverse);
                if (shape != null)
                {
                    shapes.Add(shape);
                }
            }
            return (Shape[])shapes.ToArray(typeof(Shape));
        }

        /// <summary>
        /// Adds one bump spanning point1 to point2 to the current drawing and returns it, or null
        /// for an unknown type. Its height scales with the span length. angle90 of -90 turns the
        /// span direction clockwise, which is the right-hand side when y grows upward.
        /// </summary>
        private Shape AddDeformShape(Point2d point1, Point2d point2, DeformType type, bool reverse)
        {
            double x1 = point1.X;
            double y1 = point1.Y;
            double x2 = point2.X;
            double y2 = point2.Y;

            double dist = GetDistance(point1, point2);
            double angle = GetAngle(point1, point2);
            double angle90 = (reverse) ? 90.0 : -90.0;
            Document document = this.ActiveDocument;
            Drawing drawing = document.CurrentDrawing;

            // p0 is the midpoint and p11 and p12 are the quarter and three-quarter points; only
            // the case that needs them moves them.
            Point2d p0 = Geometry.CreatePoint(x1 + (x2 - x1) / 2.0, y1 + (y2 - y1) / 2.0);
            Point2d p11 = Geometry.CreatePoint(x1 + (x2 - x1) / 4.0, y1 + (y2 - y1) / 4.0);
            Point2d p12 = Geometry.CreatePoint(x1 + (x2 - x1) * 3.0 / 4.0, y1 + (y2 - y1) * 3.0 / 4.0);
            ArrayList points = new ArrayList();
            Shape shape = null;
            switch (type)
            {
                case DeformType.Triangle:
                    // The apex is the midpoint pushed dist/2 sideways. For example, span
                    // (0,0)–(10,0) without reverse gives angle 0 and apex (5,-5).
                    p0.X += dist / 2 * Math.Cos((angle + angle90) * Math.PI / 180);
                    p0.Y += dist / 2 * Math.Sin((angle + angle90) * Math.PI / 180);
                    shape = drawing.Shapes.AddPolyline(new Point2d[] { point1, p0, point2 });
                    break;
                case DeformType.Arc:
                    // The half circle is centred on the midpoint with radius dist/2, e.g. centre
                    // (5,0) and radius 5 with angles 0 and 180 for (0,0)–(10,0); reverse passes
                    // the two angles in the opposite order.
                    double start = angle;
                    double end = start + 180;
                    if (reverse)
                        shape = drawing.Shapes.AddArc(p0, dist / 2, start, end);
                    else
                        shape = drawing.Shapes.AddArc(p0, dist / 2, end, start);
                    break;
                case DeformType.BSplineWave:
                    // p11 moves dist/4 to the chosen side and p12 dist/4 to the other side, so the
                    // curve through the midpoint forms one S-shaped wave.
                    p11.X += dist / 4 * Math.Cos((angle + angle90) * Math.PI / 180);
                    p11.Y += dist / 4 * Math.Sin((angle + angle90) * Math.PI / 180);
                    p12.X += dist / 4 * Math.Cos((angle - angle90) * Math.PI / 180);
                    p12.Y += dist / 4 * Math.Sin((angle - angle90) * Math.PI / 180);
                    points.Add(point1);
                    points.Add(p11);
                    points.Add(p0);
                    points.Add(p12);
                    points.Add(point2);
                    shape = drawing.Shapes.AddBSplineCurve((Point2d[])points.ToArray(typeof(Point2d)), false);
                    break;
                case DeformType.BSpline:
                    // angle is reused in radians here. Both inner control points sit dist/2 to the
                    // side of the span ends, e.g. (0,0), (0,-5), (10,-5), (10,0) for span
                    // (0,0)–(10,0) without reverse.
                    angle = (angle + angle90) * Math.PI / 180;
                    double xx1 = x1 + dist / 2 * Math.Cos(angle);
                    double yy1 = y1 + dist / 2 * Math.Sin(angle);
                    double xx2 = x2 + dist / 2 * Math.Cos(angle);
                    double yy2 = y2 + dist / 2 * Math.Sin(angle);
                    Point2d pp1 = Geometry.CreatePoint(xx1, yy1);
                    Point2d pp2 = Geometry.CreatePoint(xx2, yy2);
                    points.Add(point1);
                    points.Add(pp1);
                    points.Add(pp2);
                    points.Add(point2);
                    shape = drawing.Shapes.AddBSplineCurve((Point2d[])points.ToArray(typeof(Point2d)), false);
                    break;
            }

            return shape;
        }

        private double GetDistance(Point2d point1, Point2d point2)
        {
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2.0) + Math.Pow(point1.Y - point2.Y, 2.0));
        }

        /// <summary>
        /// Direction of point1→point2 in degrees from Atan2, in the range -180 to 180; e.g.
        /// (0,0)→(0,10) gives 90.
        /// </summary>
        private double GetAngle(Point2d point1, Point2d point2)
        {
            double dx = point2.X - point1.X;
            double dy = point2.Y - point1.Y;
            double radian = Math.Atan2(dy, dx);
            return radian * 180 / Math.PI;
        }

        /// <summary>
        /// The first call adds the polyline and later calls only replace its points, so the drawing
        /// holds one preview at a time.
        /// </summary>
        private void DrawPointListRubberBand(Point2d[] points)
        {
            PolylineShape poly = rubberBandShape;
            if (poly == null)
            {
                Document document = this.ActiveDocument;
                Drawing drawing = document.CurrentDrawing;
                poly = drawing.Shapes.AddPolyline(points);
                rubberBandShape = poly;
            }
            else
            {
                poly.Points = points;
            }
        }

        /// <summary>
        /// The field is reset to null so the next preview adds a new polyline; with no preview the
        /// call does nothing.
        /// </summary>
        private void ClearRubberBand()
        {
            if (rubberBandShape != null)
            {
                rubberBandShape.Delete();
                rubberBandShape = null;
            }
        }
    }
}
