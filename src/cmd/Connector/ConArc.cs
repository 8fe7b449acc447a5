/*
 * Records a sketch arc or circle as plain coordinate arrays for its center, start point and end
 * point, together with the sketch point IDs of its ends. The constructors differ in how they take
 * the coordinates: raw, rounded, or mapped through the inverse of a supplied transform. The array
 * getters return new arrays in several layouts, and duplicate compares an instance against the
 * earlier entries of an array.
 */
using System;
using SolidWorks.Interop.sldworks;
namespace PelroVan.Addin.swPwrPak.cmd.Connector
{
	class ConArc
	{
		/// <summary>
		/// Center, start and end as X, Y, Z. The transform constructor replaces these arrays with
		/// the arrays returned by ArrayData.
		/// </summary>
		double[] dcpts = new double[3];
		double[] dspts = new double[3];
		double[] depts = new double[3];
		/// <summary>
		/// Offset placed at index 0 of AllPts; every constructor shown sets it to zero.
		/// </summary>
		double dzoff;
		object _skptid1;
		ISketchPoint _skpts1;
		object _skptid2;
		ISketchPoint _skpte2;

		/// <summary>
		/// Empty instance with all coordinates zero and both point IDs null.
		/// </summary>
		internal ConArc()
		{
			dzoff = 0.0d;
			for (int i = 0; i < dcpts.GetLength(0); i++)
				dcpts[i] = 0.0d;
			for (int i = 0; i < dspts.GetLength(0); i++)
				dspts[i] = 0.0d;
			for (int i = 0; i < depts.GetLength(0); i++)
				depts[i] = 0.0d;
			_skptid1 = null; _skptid2 = null;
		}

		/// <summary>
		/// Reads the sketch coordinates as they are and stores Z as zero for the center and both
		/// ends.
		/// </summary>
		internal ConArc(SolidWorks.Interop.sldworks.ISketchSegment seg)
		{
			ISketchArc swArc = (ISketchArc)seg;

			ISketchPoint sktpt = swArc.IGetCenterPoint2();
			dcpts[0] = sktpt.X; dcpts[1] = sktpt.Y; dcpts[2] = 0.0d;
			dzoff = 0.0d;
			// A full circle has no separate end, so its start point serves as both ends and both
			// IDs are the same.
			if (swArc.IsCircle() == 1)
			{
				sktpt = swArc.IGetStartPoint2();
				dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = 0.0d;
				_skptid1 = sktpt.GetID();
				depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = 0.0d;
				_skptid2 = sktpt.GetID();
			}
			else if (swArc.GetRotationDir() == -1)
			{
				// For rotation direction -1 the arc's end point is stored as the start and its
				// start point as the end, so the stored start-to-end order runs the same way as in
				// the other branch.
				sktpt = swArc.IGetStartPoint2();
				depts[0] = sktpt.X; depts[1] = sktpt.Y; dspts[2] = 0.0d;
				_skptid2 = sktpt.GetID();
				sktpt = swArc.IGetEndPoint2();
				dspts[0] = sktpt.X; dspts[1] = sktpt.Y; depts[2] = 0.0d;
				_skptid1 = sktpt.GetID();
			}
			else
			{
				sktpt = swArc.IGetStartPoint2();
				dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = 0.0d;
				_skptid1 = sktpt.GetID();
				sktpt = swArc.IGetEndPoint2();
				depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = 0.0d;
				_skptid2 = sktpt.GetID();
			}
		}

		/// <summary>
		/// Rounds X and Y to irnd decimal places, so duplicate can match arcs whose coordinates
		/// differ only by tiny floating error; for example, irnd 3 turns 0.012345 into 0.012. Ends
		/// are not reordered for circles or rotation direction, the Z entries keep their default
		/// zero, and both IDs stay null.
		/// </summary>
		internal ConArc(SolidWorks.Interop.sldworks.ISketchSegment seg, int irnd)
		{
			ISketchPoint sktpt;
			ISketchArc swArc = (ISketchArc)seg;
			sktpt = swArc.IGetCenterPoint2();
			dcpts[0] = Math.Round(sktpt.X, irnd); dcpts[1] = Math.Round(sktpt.Y, irnd);
			sktpt = swArc.IGetStartPoint2();
			dspts[0] = Math.Round(sktpt.X, irnd); dspts[1] = Math.Round(sktpt.Y, irnd);
			sktpt = swArc.IGetEndPoint2();
			depts[0] = Math.Round(sktpt.X, irnd); depts[1] = Math.Round(sktpt.Y, irnd);
			dzoff = 0.0d;
		}

		/// <summary>
		/// Maps each point through the inverse of swTrf, so the stored arrays are in the coordinate
		/// system that swTrf maps from, and also keeps the sketch points themselves. Reassigning
		/// swTrf changes only the local reference, not the caller's variable.
		/// </summary>
		internal ConArc(ref SolidWorks.Interop.sldworks.ISketchSegment seg, SolidWorks.Interop.sldworks.IMathTransform swTrf, ref SolidWorks.Interop.sldworks.IMathUtility swMU)
		{
			ISketchPoint sktpt;
			IMathPoint mthpt;
			ISketchArc swArc = (ISketchArc)seg;
			swTrf = (IMathTransform)swTrf.Inverse();
			sktpt = swArc.IGetCenterPoint2();
			dcpts[0] = sktpt.X; dcpts[1] = sktpt.Y; dcpts[2] = 0.0d;
			dzoff = 0.0d;
			mthpt = swMU.CreatePoint(dcpts) as IMathPoint;
			mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
			dcpts = (double[])mthpt.ArrayData;
			// Chooses the ends the same way as the untransformed constructor. Z may be nonzero
			// after the transform, while StPts, EndPts and AllPts leave it out.
			if (swArc.IsCircle() == 1)
			{
				sktpt = swArc.IGetStartPoint2();
				dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = 0.0d;
				_skptid1 = sktpt.GetID(); _skpts1 = sktpt;
				mthpt = swMU.CreatePoint(dspts) as IMathPoint;
				mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
				dspts = (double[])mthpt.ArrayData;
				depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = 0.0d;
				_skptid2 = sktpt.GetID(); _skpte2 = sktpt;
				mthpt = swMU.CreatePoint(depts) as IMathPoint;
				mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
				depts = (double[])mthpt.ArrayData;
			}
			else if (swArc.GetRotationDir() == -1)
			{
				sktpt = swArc.IGetStartPoint2();
				depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = 0.0d;
				_skptid2 = sktpt.GetID(); _skpte2 = sktpt;
				mthpt = swMU.CreatePoint(depts) as IMathPoint;
				mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
				depts = (double[])mthpt.ArrayData;
				sktpt = swArc.IGetEndPoint2();
				dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = 0.0d;
				_skptid1 = sktpt.GetID(); _skpts1 = sktpt;
				mthpt = swMU.CreatePoint(dspts) as IMathPoint;
				mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
				dspts = (double[])mthpt.ArrayData;
			}
			else
			{
				sktpt = swArc.IGetStartPoint2();
				dspts[0] = sktpt.X; dspts[1] = sktpt.Y; dspts[2] = 0.0d;
				_skptid1 = sktpt.GetID(); _skpts1 = sktpt;
				mthpt = swMU.CreatePoint(dspts) as IMathPoint;
				mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
				dspts = (double[])mthpt.ArrayData;
				sktpt = swArc.IGetEndPoint2();
				depts[0] = sktpt.X; depts[1] = sktpt.Y; depts[2] = 0.0d;
				_skptid2 = sktpt.GetID(); _skpte2 = sktpt;
				mthpt = swMU.CreatePoint(depts) as IMathPoint;
				mthpt = (IMathPoint)mthpt.MultiplyTransform(swTrf);
				depts = (double[])mthpt.ArrayData;
			}
		}

		/// <summary>
		/// New two-element array holding only X and Y of the start.
		/// </summary>
		internal double[] StPts
		{
			get { return (new double[] { dspts[0], dspts[1] }); }
		}
		internal double[] EndPts
		{
			get { return (new double[] { depts[0], depts[1] }); }
		}
		/// <summary>
		/// Layout is [offset, cx, cy, sx, sy, ex, ey]; for example, center (1,2), start (3,4) and
		/// end (5,6) give [0,1,2,3,4,5,6].
		/// </summary>
		internal double[] AllPts
		{
			get
			{
				double[] dp = new double[7];
				Array.Copy(dcpts, 0, dp, 1, 2);
				Array.Copy(dspts, 0, dp, 3, 2);
				Array.Copy(depts, 0, dp, 5, 2);
				dp[0] = this.dzoff;
				return (dp);
			}
		}
		/// <summary>
		/// Six values: start X, Y, Z, then end X, Y, Z.
		/// </summary>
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
			get { return (_skpts1); }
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
		/// Compares against ca[index-1] down to ca[0], so only entries before position index are
		/// checked, and index 0 returns false. A match needs exact equality of center, start and
		/// end X and Y. Z is not compared, and an arc with its ends swapped does not match. index
		/// must not exceed ca.Length, and the checked entries must be non-null.
		/// </summary>
		internal bool duplicate(ConArc[] ca, int index)
		{
			while (index-- > 0)
			{
				if ((this.dcpts[0] == ca[index].dcpts[0]) && (this.dcpts[1] == ca[index].dcpts[1]))
					if ((this.dspts[0] == ca[index].dspts[0]) && (this.dspts[1] == ca[index].dspts[1]))
						if ((this.depts[0] == ca[index].depts[0]) && (this.depts[1] == ca[index].depts[1]))
							return (true);
			}
			return (false);
		}
	}
}
