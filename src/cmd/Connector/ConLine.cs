/*
 * Records a sketch line segment, or a pair of sketch points, as start and end coordinate arrays in
 * X, Y, Z, together with the sketch point IDs of both ends. The constructors take coordinates raw,
 * rounded, or mapped through the inverse of a transform. duplicate treats two lines with the same
 * ends, in either order, as the same line.
 */
using System;
using SolidWorks.Interop.sldworks;
namespace PelroVan.Addin.swPwrPak.cmd.Connector
{
	class ConLine
	{
		double[] dspts = new double[3];
		double[] depts = new double[3];
		object _skptid1;
		ISketchPoint _skpts1;
		object _skptid2;
		ISketchPoint _skpte2;

		internal ConLine()
		{
			for (int i = 0; i < dspts.GetLength(0); i++)
				dspts[i] = 0.0d;
			for (int i = 0; i < depts.GetLength(0); i++)
				depts[i] = 0.0d;
			_skptid1 = null; _skptid2 = null;
		}

		/// <summary>
		/// Builds directly from two points, with pt1 as the start and pt2 as the end.
		/// </summary>
		internal ConLine(SolidWorks.Interop.sldworks.ISketchPoint pt1, SolidWorks.Interop.sldworks.ISketchPoint pt2)
		{
			dspts[0] = pt1.X; dspts[1] = pt1.Y; dspts[2] = pt1.Z;
			_skptid1 = pt1.GetID();
			depts[0] = pt2.X; depts[1] = pt2.Y; depts[2] = pt2.Z;
			_skptid2 = pt2.GetID();
		}

		internal ConLine(SolidWorks.Interop.sldworks.ISketchSegment seg)
		{
			ISketchLine swLine = (ISketchLine)seg;
			ISketchPoint sktpt;
			sktpt = swLine.IGetStartPoint2();
			dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = sktpt.Z;
			_skptid1 = sktpt.GetID();
			sktpt = swLine.IGetEndPoint2();
			depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = sktpt.Z;
			_skptid2 = sktpt.GetID();
		}

		/// <summary>
		/// Rounds all three coordinates to irnd decimal places, so near-equal endpoints compare
		/// exactly equal in duplicate. The IDs are still recorded.
		/// </summary>
		internal ConLine(SolidWorks.Interop.sldworks.ISketchSegment seg, int irnd)
		{
			ISketchLine swLine = (ISketchLine)seg;
			ISketchPoint sktpt;

			sktpt = swLine.IGetStartPoint2();
			dspts[0] = Math.Round(sktpt.X, irnd); dspts[1] = Math.Round(sktpt.Y, irnd); dspts[2] = Math.Round(sktpt.Z, irnd);
			_skptid1 = sktpt.GetID();
			sktpt = swLine.IGetEndPoint2();
			depts[0] = Math.Round(sktpt.X, irnd); depts[1] = Math.Round(sktpt.Y, irnd); depts[2] = Math.Round(sktpt.Z, irnd);
			_skptid2 = sktpt.GetID();
		}

		/// <summary>
		/// Maps both endpoints through the inverse of swTrf and replaces the arrays with the
		/// results, keeping the original sketch points as well. The reassignment of swTrf does not
		/// reach the caller.
		/// </summary>
		internal ConLine(ref SolidWorks.Interop.sldworks.ISketchSegment seg, SolidWorks.Interop.sldworks.IMathTransform swTrf, ref SolidWorks.Interop.sldworks.IMathUtility swMU)
		{
			swTrf = (IMathTransform)swTrf.Inverse();
			ISketchLine swLine = (ISketchLine)seg;
			ISketchPoint sktpt;
			sktpt = swLine.IGetStartPoint2();
			dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = sktpt.Z;
			_skptid1 = sktpt.GetID(); _skpts1 = sktpt;
			IMathPoint mthpt = swMU.CreatePoint(dspts) as IMathPoint;
			mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
			dspts = (double[])mthpt.ArrayData;
			sktpt = swLine.IGetEndPoint2();
			depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = sktpt.Z;
			_skptid2 = sktpt.GetID(); _skpte2 = sktpt;
			mthpt = swMU.CreatePoint(depts) as IMathPoint;
			mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
			depts = (double[])mthpt.ArrayData;
		}

		/// <summary>
		/// Returns the stored array itself, not a copy, so a caller that writes to it changes this
		/// instance; LinePts and ConPts return new arrays.
		/// </summary>
		internal double[] StPts
		{
			get { return (dspts); }
		}
		internal double[] EndPts
		{
			get { return (depts); }
		}
		/// <summary>
		/// Six values: start X, Y, Z, followed by end X, Y, Z.
		/// </summary>
		internal double[] LinePts
		{
			get
			{
				double[] dp = new double[6];
				dspts.CopyTo(dp, 0); depts.CopyTo(dp, 3);
				return (dp);
			}
		}
		internal double[] ConPts
		{
			get { return (new double[] { dspts[0], dspts[1], dspts[2], depts[0], depts[1], depts[2] }); }
		}
		internal object swConPtid1
		{
			get { return (_skptid1); }
		}
		internal ISketchPoint swConPts1
		{
			get { return (_skpts1);  }
		}

		internal object swConPtid2
		{
			get { return (_skptid2); }
		}
		internal ISketchPoint swConPte2
		{
			get { return (_skpte2); }
		}

		/// <summary>
		/// Scans ca[index-1] down to ca[0], and index 0 returns false. A match requires exact
		/// equality of all three coordinates.
		/// </summary>
		internal bool duplicate(ConLine[] ca, int index)
		{
			while (index-- > 0)
			{
				if ((this.dspts[0] == ca[index].dspts[0]) && (this.dspts[1] == ca[index].dspts[1]) && (this.dspts[2] == ca[index].dspts[2]))
					if ((this.depts[0] == ca[index].depts[0]) && (this.depts[1] == ca[index].depts[1]) && (this.depts[2] == ca[index].depts[2]))
						return (true);
				// The reversed order also matches; for example, (0,0,0)-(1,0,0) equals an earlier
				// (1,0,0)-(0,0,0).
				if ((this.dspts[0] == ca[index].depts[0]) && (this.dspts[1] == ca[index].depts[1]) && (this.dspts[2] == ca[index].depts[2]) &&
					(this.depts[0] == ca[index].dspts[0]) && (this.depts[1] == ca[index].dspts[1]) && (this.depts[2] == ca[index].dspts[2]))
					return (true);
			}
			return (false);
		}
	}
}
