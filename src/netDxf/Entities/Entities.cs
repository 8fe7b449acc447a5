using System;
using PelroVan.Addin.swPwrPak.netDxf.Tables;

namespace PelroVan.Addin.swPwrPak.netDxf.Entities
{
    public enum EntityType
    {
        Arc,
        Circle,
        Ellipse,
        Line,
        Point
    }

    /// <summary>
    /// What the document reads of every entity.
    /// </summary>
    public interface IEntityObject
    {
        EntityType Type { get; }
        Layer Layer { get; set; }
        LineType LineType { get; set; }
    }

    /// <summary>
    /// The properties every entity is written with: handle, layer, line type, colour and normal.
    /// </summary>
    public abstract class EntityObject : IEntityObject
    {
        private readonly EntityType type;
        private string handle;

        protected EntityObject(EntityType type)
        {
            this.type = type;
            this.Layer = Layer.Default;
            this.LineType = LineType.ByLayer;
            this.Normal = Vector3d.UnitZ;
        }

        public EntityType Type
        {
            get { return this.type; }
        }

        public string Handle
        {
            get { return this.handle; }
        }

        public Layer Layer { get; set; }

        public LineType LineType { get; set; }

        public AciColor Color { get; set; }

        public Vector3d Normal { get; set; }

        public int AsignHandle(int entityNumber)
        {
            this.handle = Convert.ToString(entityNumber, 16);
            return entityNumber + 1;
        }
    }

    /// <summary>
    /// Centre in the object coordinate system of the normal, angles in degrees.
    /// </summary>
    public class Arc : EntityObject
    {
        public Arc(Vector3d center, double radius, double startAngle, double endAngle)
            : base(EntityType.Arc)
        {
            this.Center = center;
            this.Radius = radius;
            this.StartAngle = startAngle;
            this.EndAngle = endAngle;
        }

        public Vector3d Center { get; set; }

        public double Radius { get; set; }

        public double StartAngle { get; set; }

        public double EndAngle { get; set; }
    }

    /// <summary>
    /// Centre in the object coordinate system of the normal.
    /// </summary>
    public class Circle : EntityObject
    {
        public Circle(Vector3d center, double radius)
            : base(EntityType.Circle)
        {
            this.Center = center;
            this.Radius = radius;
        }

        public Vector3d Center { get; set; }

        public double Radius { get; set; }
    }

    /// <summary>
    /// Centre and major axis in the object coordinate system of the normal, the major axis from the
    /// centre; Eccentricity holds the minor to major ratio; angles are ellipse parameters in
    /// degrees.
    /// </summary>
    public class Ellipse : EntityObject
    {
        public Ellipse(Vector3d center)
            : base(EntityType.Ellipse)
        {
            this.Center = center;
        }

        public Vector3d Center { get; set; }

        public Vector3d MajorAxis { get; set; }

        public double Eccentricity { get; set; }

        public double StartAngle { get; set; }

        public double EndAngle { get; set; }

        public double Rotation { get; set; }
    }

    /// <summary>
    /// Both ends in world coordinates.
    /// </summary>
    public class Line : EntityObject
    {
        public Line(Vector3d startPoint, Vector3d endPoint)
            : base(EntityType.Line)
        {
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
        }

        public Vector3d StartPoint { get; set; }

        public Vector3d EndPoint { get; set; }
    }

    /// <summary>
    /// Location in world coordinates.
    /// </summary>
    public class Point : EntityObject
    {
        public Point(Vector3d location)
            : base(EntityType.Point)
        {
            this.Location = location;
        }

        public Vector3d Location { get; set; }
    }
}
