/*
 * Writes a dxf file as text, with one line for the group code and one line for its value. A caller
 * must call Open first and balance each BeginSection or BeginTable with its End call. Close must
 * come last: it appends EOF and closes the stream, and the writer itself checks none of this
 * order. The version chosen at construction decides the detail: for Dxf12 it leaves out table
 * record handles, the 100 subclass markers, the per-dash 74 codes and the layer plot style. All
 * numbers are written in the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using PelroVan.Addin.swPwrPak.netDxf.Entities;
using PelroVan.Addin.swPwrPak.netDxf.Header;
using PelroVan.Addin.swPwrPak.netDxf.Tables;

namespace PelroVan.Addin.swPwrPak.netDxf
{
    /// <summary>
    /// Writes a dxf file as pairs of lines: a group code, then its value.
    /// </summary>
    internal class DxfWriter
    {
        private readonly string file;
        private readonly DxfVersion version;
        /// <summary>
        /// Null until Open, so every write before Open fails.
        /// </summary>
        private StreamWriter writer;

        public DxfWriter(string file, DxfVersion version)
        {
            this.file = file;
            this.version = version;
        }

        public void Open()
        {
            // Overwrites any existing file; the ASCII encoding turns characters outside ASCII into
            // question marks.
            this.writer = new StreamWriter(this.file, false, Encoding.ASCII);
        }

        public void Close()
        {
            this.Write(0, "EOF");
            this.writer.Close();
        }

        public void WriteComment(string comment)
        {
            this.Write(999, comment);
        }

        public void BeginSection(string section)
        {
            this.Write(0, "SECTION");
            this.Write(2, section);
        }

        public void EndSection()
        {
            this.Write(0, "ENDSEC");
        }

        public void BeginTable(string name)
        {
            this.Write(0, "TABLE");
            this.Write(2, name);
            // The entry count is always written as 0, whatever the table then holds.
            this.Write(70, 0);
        }

        public void EndTable()
        {
            this.Write(0, "ENDTAB");
        }

        public void WriteSystemVariable(HeaderVariable variable)
        {
            this.Write(9, variable.Name);
            this.Write(variable.GroupCode, variable.Value);
        }

        public void WriteLineType(LineType lineType)
        {
            this.Write(0, "LTYPE");
            this.WriteRecord(lineType.Handle, "AcDbLinetypeTableRecord");
            this.Write(2, lineType.Name);
            this.Write(70, 0);
            this.Write(3, lineType.Description);
            this.Write(72, 65);
            this.Write(73, lineType.Segments.Length);
            // The pattern length is the sum of the absolute dash and gap lengths: segments 0.5 and
            // -0.25 give 0.75.
            double total = 0;
            foreach (double segment in lineType.Segments)
                total += Math.Abs(segment);
            this.Write(40, total);
            foreach (double segment in lineType.Segments)
            {
                this.Write(49, segment);
                if (this.version != DxfVersion.Dxf12)
                    this.Write(74, 0);
            }
        }

        public void WriteLayer(Layer layer)
        {
            this.Write(0, "LAYER");
            this.WriteRecord(layer.Handle, "AcDbLayerTableRecord");
            this.Write(2, layer.Name);
            this.Write(70, 0);
            // Every layer gets colour 7, whatever the layer holds.
            this.Write(62, 7);
            this.Write(6, layer.LineType.Name);
            if (this.version != DxfVersion.Dxf12)
                this.Write(390, Layer.PlotStyleHandle);
        }

        public void WriteEntity(IEntityObject entity)
        {
            EntityObject e = (EntityObject)entity;
            // The entity name is the enum member in upper case: EntityType.Arc gives ARC.
            this.Write(0, e.Type.ToString().ToUpperInvariant());
            if (e.Handle != null)
                this.Write(5, e.Handle);
            this.WriteSubclass("AcDbEntity");
            this.Write(8, e.Layer.Name);
            this.Write(6, e.LineType.Name);
            // A null colour writes 256, which dxf reads as ByLayer.
            this.Write(62, e.Color == null ? (short)256 : e.Color.Index);
            // Types not handled here get only the common entity codes above.
            switch (e.Type)
            {
                case EntityType.Arc:
                    Arc arc = (Arc)e;
                    this.WriteSubclass("AcDbCircle");
                    this.WriteVector(10, arc.Center);
                    this.Write(40, arc.Radius);
                    this.WriteNormal(arc.Normal);
                    this.WriteSubclass("AcDbArc");
                    // Arc angles go out as stored, while the ellipse angles below are converted
                    // from degrees to radians.
                    this.Write(50, arc.StartAngle);
                    this.Write(51, arc.EndAngle);
                    break;
                case EntityType.Circle:
                    Circle circle = (Circle)e;
                    this.WriteSubclass("AcDbCircle");
                    this.WriteVector(10, circle.Center);
                    this.Write(40, circle.Radius);
                    this.WriteNormal(circle.Normal);
                    break;
                case EntityType.Ellipse:
                    // Dxf ellipses are written in world coordinates, the major axis as the in-plane
                    // vector from the centre, the angles as parameters in radians.
                    Ellipse ellipse = (Ellipse)e;
                    Vector3d axis = MathHelper.Transform(new Vector3d(ellipse.MajorAxis.X, ellipse.MajorAxis.Y, 0), ellipse.Normal, MathHelper.CoordinateSystem.Object, MathHelper.CoordinateSystem.World);
                    this.WriteSubclass("AcDbEllipse");
                    this.WriteVector(10, MathHelper.Transform(ellipse.Center, ellipse.Normal, MathHelper.CoordinateSystem.Object, MathHelper.CoordinateSystem.World));
                    this.WriteVector(11, axis);
                    this.WriteNormal(ellipse.Normal);
                    this.Write(40, ellipse.Eccentricity);
                    // For example, a start angle of 90 becomes about 1.5708.
                    this.Write(41, ellipse.StartAngle * Math.PI / 180.0);
                    this.Write(42, ellipse.EndAngle * Math.PI / 180.0);
                    break;
                case EntityType.Line:
                    Line line = (Line)e;
                    this.WriteSubclass("AcDbLine");
                    this.WriteVector(10, line.StartPoint);
                    this.WriteVector(11, line.EndPoint);
                    break;
                case EntityType.Point:
                    Point point = (Point)e;
                    this.WriteSubclass("AcDbPoint");
                    this.WriteVector(10, point.Location);
                    break;
            }
        }

        private void WriteRecord(string handle, string subclass)
        {
            // Dxf12 records carry no handle or subclass markers.
            if (this.version == DxfVersion.Dxf12)
                return;
            this.Write(5, handle);
            this.Write(100, "AcDbSymbolTableRecord");
            this.Write(100, subclass);
        }

        private void WriteSubclass(string subclass)
        {
            if (this.version != DxfVersion.Dxf12)
                this.Write(100, subclass);
        }

        private void WriteNormal(Vector3d normal)
        {
            // The normal is written only when it differs from the default 0,0,1; the comparison is
            // exact, so even a tiny rounding difference writes it.
            if (normal.X != 0 || normal.Y != 0 || normal.Z != 1)
                this.WriteVector(210, normal);
        }

        private void WriteVector(int code, Vector3d v)
        {
            // A point uses the code and the codes 10 and 20 above it: 10 gives 10, 20 and 30, and
            // 210 gives 210, 220 and 230.
            this.Write(code, v.X);
            this.Write(code + 10, v.Y);
            this.Write(code + 20, v.Z);
        }

        private void Write(int code, object value)
        {
            // The code is right-aligned to three characters: 5 becomes two spaces then 5, while
            // 999 keeps all three digits.
            this.writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            // The invariant culture keeps a decimal point in any locale, so 0.5 stays 0.5; a null
            // value gives an empty line.
            this.writer.WriteLine(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
