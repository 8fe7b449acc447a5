/*
 * Turns a sketch ellipse into IGES conic data, or into rounded points for spotting duplicates. The
 * export constructor scales all geometry by Units and fits the ellipse to the local equation x²/a²
 * + y²/b² = 1. It keeps the centre and major-axis angle in an IgsTransform. It then moves the
 * start and end points into that local frame, translating by the negative centre and then
 * rotating. AllParameterData and TransformMatrix return the export results. The comparing
 * constructor fills only rounded centre, start and end coordinates, which duplicate checks against
 * earlier entries.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak.netIgs
{
    class IgsEllipse
    {
        ISketchPoint _skpteminor;
        ISketchPoint _skptemajor;
        ISketchPoint _skptcenter;
        double _Units = 0;
        /*conic entity data variables*/
        double conicA = 0, conicB = 0, conicC = 0, conicD = 0, conicE = 0, conicF = 0;
        /// <summary>
        /// In the export path dspts and depts are replaced by the transformed three-element point
        /// arrays; dcpts is filled only by the comparing constructor.
        /// </summary>
        double[] dspts = new double[3], depts = new double[3], dcpts = new double[2];
        IgsTransform EllipseXMtrx = new IgsTransform();
        //constructor to use for exporting
        internal IgsEllipse(ISketchSegment seg, double Units, IMathUtility swMU)
        {
            var ent = (ISketchEllipse)seg;
            _skptcenter = ent.GetCenterPoint2();
            _skptemajor = ent.GetMajorPoint2();
            _skpteminor = ent.GetMinorPoint2();
            ISketchPoint a, b;
            /*if rotation_direction is CLOCKWISE (-1), the start and end points are swapped.*/
            /*x_sta/y_sta and x_ter/y_ter are for the Parameter Data end points*/
            if (ent.GetRotationDir() == -1)
            {
                a = ent.GetEndPoint2();
                b = ent.GetStartPoint2();
            }
            else
            {
                a = ent.GetStartPoint2();
                b = ent.GetEndPoint2();
            }
            _Units = Units;
            // Holds 1/a², not a²: a major point 2 units from the centre with Units 1 gives 0.25,
            // which becomes conicA.
            double MjdRadSQ = 1 / (Math.Pow((_skptemajor.X - _skptcenter.X) * Units, 2) + Math.Pow((_skptemajor.Y - _skptcenter.Y) * Units, 2));
            double MndRadSQ = 1 / (Math.Pow((_skpteminor.X - _skptcenter.X) * Units, 2) + Math.Pow((_skpteminor.Y - _skptcenter.Y) * Units, 2));
            double ROTazI, x_cen, y_cen;
            // Atan only gives angles in (-π/2, π/2), e.g. a major point at (1,1) from the centre
            // gives π/4; a vertical major axis is set to π/2 to avoid dividing by zero.
            if (_skptemajor.X != _skptcenter.X)
                ROTazI = Math.Atan((_skptemajor.Y - _skptcenter.Y) / (_skptemajor.X - _skptcenter.X));//rad
            else
                ROTazI = Math.PI / 2;
            x_cen = _skptcenter.X * Units;
            y_cen = _skptcenter.Y * Units;
            /*Entity Type Data*/
            conicA = MjdRadSQ;
            conicB = 0;
            conicC = MndRadSQ;
            conicD = 0;
            conicE = 0;
            // With B, D and E zero and F -1, the conic reads A·x² + C·y² = 1 in the ellipse's own
            // frame.
            conicF = -1;
            EllipseXMtrx = new IgsTransform(ROTazI, x_cen, y_cen);

            // End points are scaled to output units before transforming; z stays 0 so the point
            // lies in the sketch plane.
            dspts[0] = a.X * Units;
            dspts[1] = a.Y * Units;
            dspts[2] = 0;
            var dstp = swMU.CreatePoint(dspts) as IMathPoint;

            MathTransform TMatrix;
            // Translation must come before rotation so the rotation turns the point about the
            // ellipse centre, not about the sketch origin.
            TMatrix = swMU.CreateTransform(EllipseTranslationMatrix(-x_cen, -y_cen));
            dstp = dstp.MultiplyTransform(TMatrix);

            TMatrix = swMU.CreateTransform(EllipseRotationMatrix(ROTazI));
            dstp = dstp.MultiplyTransform(TMatrix);

            dspts = (double[])dstp.ArrayData;

            depts[0] = b.X * Units;
            depts[1] = b.Y * Units;
            depts[2] = 0;
            dstp = swMU.CreatePoint(depts) as IMathPoint;

            TMatrix = swMU.CreateTransform(EllipseTranslationMatrix(-x_cen, -y_cen));
            dstp = dstp.MultiplyTransform(TMatrix);

            TMatrix = swMU.CreateTransform(EllipseRotationMatrix(ROTazI));
            dstp = dstp.MultiplyTransform(TMatrix);

            depts = (double[])dstp.ArrayData;
        }
        //constructor to use for comparing
        internal IgsEllipse(ISketchSegment seg, int irnd)
        {
            var ent = (ISketchEllipse)seg;
            _skptcenter = ent.GetCenterPoint2();
            // Start and end are taken as the sketch reports them, without the clockwise swap used
            // for export.
            ISketchPoint a = ent.GetStartPoint2();
            ISketchPoint b = ent.GetEndPoint2();
            // The rounded centre is kept here; the sketch point itself is left as it is.
            dcpts[0] = Math.Round(_skptcenter.X, irnd);
            dcpts[1] = Math.Round(_skptcenter.Y, irnd);
            dspts[0] = Math.Round(a.X, irnd);
            dspts[1] = Math.Round(a.Y, irnd);
            depts[0] = Math.Round(b.X, irnd);
            depts[1] = Math.Round(b.Y, irnd);
        }

        internal double[] AllParameterData
        {
            get
            {
                // Order follows the IGES conic arc parameters: six coefficients, a plane z of 0,
                // then start x,y and end x,y in the local frame.
                return new double[]
                        {
                            conicA,conicB,conicC,conicD,conicE,conicF,
                            0,dspts[0],dspts[1],depts[0],depts[1]
                        };
            }
        }

        /// <summary>
        /// After the comparing constructor this is still the default-constructed transform.
        /// </summary>
        internal IgsTransform TransformMatrix { get { return EllipseXMtrx; } }

 
        /// <summary>
        /// Checks entries ca[index-1] down to ca[0] with exact equality of the rounded values; an
        /// index of 0 returns false.
        /// </summary>
        internal bool duplicate(IgsEllipse[] ca, int index)
        {
            while (index-- > 0)
            {
                if (dcpts[0] == ca[index].dcpts[0] &&
                    dcpts[1] == ca[index].dcpts[1] &&
                    dspts[0] == ca[index].dspts[0] &&
                    dspts[1] == ca[index].dspts[1] &&
                    depts[0] == ca[index].depts[0] &&
                    depts[1] == ca[index].depts[1]
                    )
                    return true;//a duplicate ellipse was found
            }
            return false;
        }


        internal double[] EllipseRotationMatrix(double AngleinRad)
        {
            // Sixteen values in the layout CreateTransform reads: a 3×3 rotation, a translation, a
            // scale of 1, then three zeros.
            return new double[]{
                                Math.Cos(AngleinRad), -Math.Sin(AngleinRad), 0,
                                Math.Sin(AngleinRad), Math.Cos(AngleinRad),  0,
                                0,                    0,                     1,
                                0,                    0,                     0,
                                1,                    0,                     0, 0};

        }

        internal double[] EllipseTranslationMatrix(double x, double y)
        {
            // Identity rotation with translation (x, y, 0) and scale 1.
            return new double[]{
                                1, 0, 0,
                                0, 1, 0,
                                0, 0, 1,
                                x, y, 0,
                                1, 0, 0, 0 };

        }
    }
}
