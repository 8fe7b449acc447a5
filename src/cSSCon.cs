/*
 * Joins a top and a bottom sketch with straight 3D lines, one for each point of the top loop.
 * AddSketch records each line and arc of a sketch as an stEnt in the top or bottom list, and
 * BuildChain walks such a list into an ordered loop of stPt. BuildLgthChart scores every offset
 * and direction that pairs the top loop with the bottom loop by summed distance, and DetermineSync
 * picks the lowest score. Create3DSketch or CreateLinked3DSketches then draws that pairing.
 * Sketches, lists and results are shared fields, so each step needs the earlier ones to have
 * filled them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PelroVan.Addin.swPwrPak.cmd.Connector;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak
{
    public class cSSCon
    {
        ISldWorks swApplication;
        IModelDoc2 swModelDoc2;
        IMathUtility swMathUtility;

        ISketch swTopSketch;
        int TopSketchTotalEntities;

        ISketch swBottomSketch;
        int BottomSketchTotalEntities;

        /// <summary>
        /// AddEnt fills the top and bottom stEnt lists. The chained lists hold stPt loops read by
        /// BuildLgthChart and the Create methods. entityTotalLengthArray holds stConResults. This
        /// class never clears any of them, so repeated calls append.
        /// </summary>
        internal ArrayList topPointsArray = new ArrayList(50);
        internal ArrayList bottomPointsArray = new ArrayList(50);
        internal ArrayList topChainedPointsArray = new ArrayList(50);
        internal ArrayList bottomChainedPointsArray = new ArrayList(50);
        internal ArrayList entityTotalLengthArray = new ArrayList(50);
        /// <summary>
        /// Running ids for top and bottom entities; each stEnt gets the count current when it is
        /// added.
        /// </summary>
        int topCount;
        int bottomCount;

        public cSSCon(ISldWorks swApp)
        {
            swApplication = swApp;
            swMathUtility = swApplication.GetMathUtility() as IMathUtility;
            // The document is taken once, from whatever is active at construction, and every
            // sketch made later goes into it.
            swModelDoc2 = swApplication.ActiveDoc as IModelDoc2;

            topCount = 0;
            bottomCount = 0;
        }

        /// <summary>
        /// A sketchSense of 0 goes to the top list and any other value to the bottom list, as
        /// AddSketch files the sketch itself. Each list numbers its entries from its own counter.
        /// </summary>
        void AddEnt(
            int sketchSense, double[] pointArray,
            object pointID1,
            ISketchPoint swSketchPoint1,
            object pointId2,
            ISketchPoint swSketchPoint2)
        {
            stEnt ent;
            if (sketchSense == 0)
            {
                ent = new stEnt(topCount, pointArray, pointID1, swSketchPoint1, pointId2, swSketchPoint2);
                topPointsArray.Add(ent);
                topCount++;
            }
            else
            {
                ent = new stEnt(bottomCount, pointArray, pointID1, swSketchPoint1, pointId2, swSketchPoint2);
                bottomPointsArray.Add(ent);
                bottomCount++;
            }
        }

        internal bool AddSketch(int sketchSense, ref ISketch swSketch)
        {
            ISketchSegment swSketchSeg;
            object[] SketchSegments;
            IMathTransform swmt;
            int entityCount = 0;

            // A null sketch returns false with nothing stored. A sketch whose segment list comes
            // back null is stored in its field but also returns false, and its count is left
            // unchanged.
            if (swSketch != null)
            {
                // The model-to-sketch transform is passed to ConLine and ConArc together with each
                // segment.
                swmt = swSketch.ModelToSketchTransform;
                if (sketchSense == 0)
                    swTopSketch = swSketch;
                else
                    swBottomSketch = swSketch;

                SketchSegments = swSketch.GetSketchSegments() as object[];
                if (SketchSegments != null)
                {
                    foreach (object s in SketchSegments)
                    {
                        swSketchSeg = (ISketchSegment)s;

                        // Construction geometry is skipped, and only lines and arcs are recorded;
                        // ellipses, splines and every other segment type are passed over without
                        // being counted.
                        if (!swSketchSeg.ConstructionGeometry)
                        {

                            switch ((swSketchSegments_e)swSketchSeg.GetType())
                            {
                                case (swSketchSegments_e.swSketchELLIPSE):
                                    continue;
                                case (swSketchSegments_e.swSketchSPLINE):
                                    continue;
                                case (swSketchSegments_e.swSketchLINE):
                                    ConLine line = new ConLine(ref swSketchSeg, swmt, ref swMathUtility);

                                    AddEnt(sketchSense, line.ConPts, line.swConPtid1, line.swConPts1, line.swConPtid2, line.swConPte2);
                                    entityCount++;
                                    continue;
                                case (swSketchSegments_e.swSketchARC):
                                    ConArc arc = new ConArc(ref swSketchSeg, swmt, ref swMathUtility);
                                        AddEnt(sketchSense, arc.ConPts, arc.swConPtid1, arc.swConPts1, arc.swConPtid2, arc.swConPte2);
                                        entityCount++;
                                    continue;
                                default:
                                    continue;
                            }
                        }
                    }
                    // The count covers only the recorded lines and arcs and overwrites any count
                    // from an earlier call for the same sense, while the entity list itself keeps
                    // growing.
                    if (sketchSense == 0)
                    {
                        TopSketchTotalEntities = entityCount;
                    }
                    else
                    {
                        BottomSketchTotalEntities = entityCount;
                    }
                    return true;
                }
            }
            return false;
        }

        internal bool BuildChain(ArrayList t, ArrayList r)
        {
            stEnt stEntX;
            bool bcFound = false;

            // t must hold at least one entity or this index throws. The first entity's start
            // becomes the goal pt1, and its end is the first point put in r.
            stEntX = (stEnt)t[0];

            stPt pt1 = new stPt(stEntX.getx1, stEntX.gety1, stEntX.getz1, stEntX.swptid1, stEntX.swskpt1);
            stPt pt2 = new stPt(stEntX.getx2, stEntX.gety2, stEntX.getz2, stEntX.swptid2, stEntX.swskpt2);

            r.Add(pt2);
            // Entities are removed from t as they are used, so the caller's list shrinks.
            t.Remove(stEntX);
            do
            {
                bcFound = false;
                // Each pass looks for any remaining entity with an endpoint equal to pt2 in x and
                // y and steps to that entity's other end. The scan then stops at once, so the
                // removal does not disturb the foreach. Example: edges AB, BC, CD, DA give pt1 = A
                // and r = B, C, D, A.
                foreach (stEnt s in t)
                {
                    if (s.Contains(pt2))
                    {
                        pt2 = s.GetNext(pt2);
                        r.Add(pt2);
                        t.Remove(s);
                        bcFound = true;
                        break;
                    }
                }
                // If no entity touches pt2 the chain is open, and false is returned with r partly
                // filled.
                if (!bcFound)
                    return false;

            } while (pt2 != pt1);

            // The loop ends when pt2 matches pt1 in x and y; entities not on that loop stay in t.
            if (bcFound)
                return true;

            return false;
        }

        internal void BuildLgthChart(ref IModelDoc2 swDoc)
        {
            double xTotLen = 0;
            int xi;
            int xa = 0;
            int iMatches = 0;
            // Up pass: for each offset xa from 0 to n-1, where n is the top count, top point i is
            // paired with bottom point xa + i, wrapped around the bottom count. With three points
            // each and xa = 1 the pairs are (t0,b1), (t1,b2), (t2,b0). The first bottom index read
            // is xa itself, so the bottom list needs at least n points.
            do
            {
                xi = xa;
                for (int i = 0; i < topChainedPointsArray.Count; i++)
                {
                    // Pairs equal in x and y count as matches and add no distance; every other
                    // pair adds its 3D distance.
                    if (((stPt)(topChainedPointsArray[i])) == ((stPt)(bottomChainedPointsArray[xi])))
                    {
                        iMatches++;
                    }
                    else
                    {
                        xTotLen += Calclgth(((stPt)(topChainedPointsArray[i])),
                            ((stPt)(bottomChainedPointsArray[xi])));
                    }
                    //up condition
                    xi++;
                    if (xi >= bottomChainedPointsArray.Count)
                    {
                        xi = 0;
                    }
                }
                // Each offset stores its total and match count with direction true, and then both
                // totals reset.
                entityTotalLengthArray.Add(new stConResults(xa, xTotLen, iMatches, true));
                xa++;
                xTotLen = 0;
                iMatches = 0;

            } while (xa < topChainedPointsArray.Count);

            xi = 0;
            iMatches = 0;
            xTotLen = 0;
            // Down pass: offsets run from n-1 to 0 and the bottom index steps down with wrap, so
            // xa = 1 with three points pairs (t0,b1), (t1,b0), (t2,b2). These results are stored
            // with direction false, giving 2n entries in all.
            xa = topChainedPointsArray.Count - 1;
            do
            {
                xi = xa;
                for (int i = 0; i < topChainedPointsArray.Count; i++)
                {
                    if (((stPt)(topChainedPointsArray[i])) == ((stPt)(bottomChainedPointsArray[xi])))
                    {
                        iMatches++;
                    }
                    else
                    {
                        xTotLen += Calclgth(((stPt)(topChainedPointsArray[i])),
                            ((stPt)(bottomChainedPointsArray[xi])));
                    }
                    //down condition
                    xi--;
                    if (xi < 0)
                    {
                        xi = bottomChainedPointsArray.Count - 1;
                    }
                }
                entityTotalLengthArray.Add(new stConResults(xa, xTotLen, iMatches, false));
                xa--;
                xTotLen = 0;
                iMatches = 0;
            } while (xa > -1);
        }

        internal void DetermineSync(out int iStElement, out bool bDirection)
        {
            double myMinVal = double.MaxValue;
            int j = 0;
            iStElement = 0;
            bDirection = false;

            // The lowest total is found first, then the first entry holding it. Up-pass entries
            // come before down-pass ones, and up-pass offsets rise, so a tie goes to the up
            // direction and the smallest offset.
            foreach (stConResults g in entityTotalLengthArray)
            {
                myMinVal = Math.Min(myMinVal, g.dTotalLength);
            }
            foreach (stConResults g in entityTotalLengthArray)
            {
                if (myMinVal == g.dTotalLength)
                    break;
                else
                    j++;
            }
            // entityTotalLengthArray must not be empty, or j stays 0 and this index throws. The
            // chosen ipos and bdir are the offset and direction that BuildLgthChart used.
            iStElement = ((stConResults)(entityTotalLengthArray[j])).ipos;
            bDirection = ((stConResults)(entityTotalLengthArray[j])).bdir;

            int iMinCount = 0;
            foreach (stConResults g in entityTotalLengthArray)
            {
                if (g.dTotalLength == myMinVal)
                {
                    iMinCount++;
                }
            }

            int iMaxCount = 0;
            foreach (stConResults g in entityTotalLengthArray)
            {
                iMaxCount = Math.Max(iMaxCount, g.iExactMatches);
            }
        }

        internal bool Create3DSketch(int ind, bool countup, out ISketch new3DSketch)
        {
            SelectionMgr swSelMgr;

            ISketchPoint swStartPt;

            string tTC = "";
            string bTC = "";

            double[] p1 = new double[3];
            double[] p2 = new double[3];

            // A new 3D sketch is opened, and SetAddToDB(true) adds entities straight to the
            // database, so lines land on the given coordinates without snapping to nearby
            // geometry.
            swModelDoc2.ClearSelection2(true);
            swModelDoc2.Insert3DSketch2(false);
            swSelMgr = swModelDoc2.SelectionManager as SelectionMgr;

            swModelDoc2.SetAddToDB(true);

            // Walks the bottom list from ind in the direction given by countup, exactly as
            // BuildLgthChart did, so passing ipos and bdir from DetermineSync draws the
            // lowest-distance pairing. ind must be a valid bottom index.
            foreach (stPt p in topChainedPointsArray)
            {
                p1 = p.getpt;
                p2 = ((stPt)(bottomChainedPointsArray[ind])).getpt;

                swModelDoc2.ICreateLine2(p1[0], p1[1], p1[2], p2[0], p2[1], p2[2]);

                // When exactly one object is selected after the line is made, it is cast to a
                // sketch line. Its start is made coincident with the top sketch point and its end
                // with the bottom one, which ties each line to both sketches.
                if (swSelMgr.GetSelectedObjectCount2(-1) == 1)
                {
                    Object objtmp = swSelMgr.GetSelectedObject6(1, -1);
                    if (objtmp is ISketchSegment)
                    {
                        ISketchLine swSketchLine = (ISketchLine)objtmp;
                        swStartPt = swSketchLine.IGetStartPoint2();
                        ISketchPoint swEndPt = swSketchLine.IGetEndPoint2();
                        swStartPt.Select4(false, null);
                        p.swskpt1.Select4(true, null);
                        swModelDoc2.SketchAddConstraints("sgCOINCIDENT");
                        swEndPt.Select4(false, null);
                        ((stPt)bottomChainedPointsArray[ind]).swskpt1.Select4(true, null);
                        swModelDoc2.SketchAddConstraints("sgCOINCIDENT");
                    }
                }

                if (countup)
                {
                    ind++;
                    if (ind >= bottomChainedPointsArray.Count)
                    {
                        ind = 0;
                    }
                }
                else
                {
                    ind--;
                    if (ind < 0)
                    {
                        ind = bottomChainedPointsArray.Count - 1;
                    }
                }
            }

            // Adding to the database is switched off before the sketch is read back; if there is
            // no active sketch, false is returned before the sketch is closed.
            swModelDoc2.SetAddToDB(false);
            new3DSketch = (ISketch)swModelDoc2.GetActiveSketch2();
            if (new3DSketch == null)
                return false;

            // The new sketch is named from the connector marker and the bottom and top sketch
            // names, with the EDM marker always added, and is then closed and hidden. AddSketch
            // must have set both swTopSketch and swBottomSketch.
            bTC = ((IFeature)swBottomSketch).Name;
            tTC = ((IFeature)swTopSketch).Name;
            bool fname = RenameSketch(new3DSketch, (PwrPk.ConExportMarker + bTC + "--" + tTC), true);
            swModelDoc2.Insert3DSketch2(true);
            swModelDoc2.BlankSketch();
            if (!fname)
                return false;

            return true;
        }

        internal bool CreateLinked3DSketches(int ind, bool countup, bool addMarker,
            ref List<ISketch> refSk)
        {
            SelectionMgr swSelMgr;

            ISketch new3DSketch;
            ISketchPoint swStartPt;
            SketchSegment skSeg;
            // Keeps every created line so that each can later be copied into a sketch of its own.
            List<SketchSegment> skSegmentsCreated = new List<SketchSegment>();

            string tTC = "";
            string bTC = "";

            double[] p1 = new double[3];
            double[] p2 = new double[3];

            swModelDoc2.ClearSelection2(true);
            swModelDoc2.Insert3DSketch2(false);
            swSelMgr = swModelDoc2.SelectionManager as SelectionMgr;

            swModelDoc2.SetAddToDB(true);

            foreach (stPt p in topChainedPointsArray)
            {

                p1 = p.getpt;
                stPt bp = (stPt)bottomChainedPointsArray[ind];
                p2 = bp.getpt;

                skSeg = swModelDoc2.ICreateLine2(p1[0], p1[1], p1[2], p2[0], p2[1], p2[2]);
                skSegmentsCreated.Add(skSeg);

                if (swSelMgr.GetSelectedObjectCount2(-1) == 1)
                {
                    Object objtmp = swSelMgr.GetSelectedObject6(1, -1);
                    if (objtmp is ISketchSegment)
                    {
                        ISketchLine swSketchLine = (ISketchLine)objtmp;
                        swStartPt = swSketchLine.IGetStartPoint2();
                        ISketchPoint swEndPt = swSketchLine.IGetEndPoint2();
                        swStartPt.Select4(false, null);
                        p.swskpt1.Select4(true, null);
                        swModelDoc2.SketchAddConstraints("sgCOINCIDENT");
                        swEndPt.Select4(false, null);
                        ((stPt)bottomChainedPointsArray[ind]).swskpt1.Select4(true, null);
                        swModelDoc2.SketchAddConstraints("sgCOINCIDENT");
                    }
                }

                if (countup)
                {
                    ind++;
                    if (ind >= bottomChainedPointsArray.Count)
                    {
                        ind = 0;
                    }
                }
                else
                {
                    ind--;
                    if (ind < 0)
                    {
                        ind = bottomChainedPointsArray.Count - 1;
                    }
                }
            }

            swModelDoc2.SetAddToDB(false);

            new3DSketch = (ISketch)swModelDoc2.GetActiveSketch2();
            if (new3DSketch == null)
                return false;

            // The marker is stripped from both source names before they are joined, and addMarker
            // decides whether the combined sketch gets it back.
            bTC = ((IFeature)swBottomSketch).Name;
            if (bTC.Contains(PwrPk.EDMExportMarker))
            {
                bTC = bTC.Replace(PwrPk.EDMExportMarker, "");
            }
            tTC = ((IFeature)swTopSketch).Name;
            if (tTC.Contains(PwrPk.EDMExportMarker))
            {
                tTC = tTC.Replace(PwrPk.EDMExportMarker, "");
            }
            bool fname = RenameSketch(new3DSketch, (PwrPk.ConExportMarker + bTC + "--" + tTC), addMarker);
            swModelDoc2.Insert3DSketch2(true);
            swModelDoc2.BlankSketch();
            if (!fname)
                return false;

            // Second stage: each kept line is converted into its own new 3D sketch with
            // SketchUseEdge3, named with a suffix counting up from 0, closed, hidden and added to
            // refSk. The source names are read again unstripped, but RenameSketch with false
            // removes the marker anyway. The combined sketch is not added to refSk.
            var swSketchMgr = swModelDoc2.SketchManager;
            ind = 0;
            foreach (SketchSegment skSegment3x in skSegmentsCreated)
            {
                swModelDoc2.Insert3DSketch2(false);
                skSegment3x.Select4(false, null);
                swSketchMgr.SketchUseEdge3(false, false);
                new3DSketch = (ISketch)swModelDoc2.GetActiveSketch2();
                // A missing sketch returns false at once, leaving in refSk the sketches made so
                // far.
                if (new3DSketch == null)
                    return false;

                bTC = ((IFeature)swBottomSketch).Name;
                tTC = ((IFeature)swTopSketch).Name;
                RenameSketch(new3DSketch, (PwrPk.ConExportMarker + bTC + "--" + tTC + "-" + ind++), false);
                swModelDoc2.Insert3DSketch2(true);
                swModelDoc2.BlankSketch();
                refSk.Add(new3DSketch);
            }

            return true;
        }
           
        private bool RenameSketch(ISketch swSketch, string txt, bool addEDMMarker)
        {
            string newName;
            int feNum = 1;

            // addEDMMarker decides whether the name ends with the marker or has every copy of it
            // removed.
            if (addEDMMarker)
            {
                if (txt.Contains(PwrPk.EDMExportMarker))
                {
                    newName = txt;
                }
                else
                {
                    newName = txt + PwrPk.EDMExportMarker;
                }
            }
            else
            {
                if (txt.Contains(PwrPk.EDMExportMarker))
                {
                    newName = txt.Replace(PwrPk.EDMExportMarker, "");
                }
                else
                {
                    newName = txt;
                }
            }

            // A name that IsNameUsed reports as free for type 1 is assigned at once.
            if (!swModelDoc2.FeatureManager.IsNameUsed(1, newName)) 
            {
                ((IFeature)swSketch).Name = newName;
                return true;
            }

            // On a clash, all digits of txt are joined and parsed as the start number and then
            // removed from txt. So "Sk3--Sk5" gives 35 and base "Sk--Sk", and the first try is
            // "Sk--Sk36". With no digits, or more digits than an int holds, TryParse leaves feNum
            // at 0 and the first try ends in 1.
            int.TryParse(Regex.Replace(txt, "[^0-9]", ""), out feNum);
            txt = Regex.Replace(txt, "[0-9]", "");

            do
            {
                if (addEDMMarker)
                {
                    newName = string.Format("{0}{1:D}{2}", txt, ++feNum, PwrPk.EDMExportMarker);
                }
                else
                {
                    newName = string.Format("{0}{1:D}", txt, ++feNum);
                }
            } while (swModelDoc2.FeatureManager.IsNameUsed(1, newName));

            ((IFeature)swSketch).Name = newName;

            // Every path ends in true, so a false from this method never occurs.
            return true;
        }

        double Calclgth(stPt P1, stPt P2)
        {
            return Math.Sqrt(
                Math.Pow((P1.getx - P2.getx), 2) +
                Math.Pow((P1.gety - P2.gety), 2) +
                Math.Pow((P1.getz - P2.getz), 2)
                );
        }

        /// <summary>
        /// Compares the counts of lines and arcs recorded by the last AddSketch call for each
        /// sense.
        /// </summary>
        internal bool CheckEntityMatch()
        {
            if (TopSketchTotalEntities == BottomSketchTotalEntities)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool CheckSketchforFeature()
        {
            int iSt = 0, iErr = 0;

            // AddSketch must have set both sketches. A nonzero result for either sketch throws
            // with a message naming which one, so the method never returns false.
            if (swTopSketch.CheckFeatureUse(18, ref iSt, ref iErr) != 0)
            {
                throw new Exception
                    ("Problem with Sketch1 as a Loft Section!");
            }

            if (swBottomSketch.CheckFeatureUse(18, ref iSt, ref iErr) != 0)
            {
                throw new Exception
                    ("Problem with Sketch2 as a Loft Section!");
            }

            return true;
        }

        internal struct stEnt
        {
            public int iid;
            public double ptx1;
            public double pty1;
            public double ptz1;
            public object swptid1;
            public ISketchPoint swskpt1;
            public double ptx2;
            public double pty2;
            public double ptz2;
            public object swptid2;
            public ISketchPoint swskpt2;

            internal stEnt(
                int num,
                double[] pt,
                object pid1,
                ISketchPoint skpt1,
                object pid2,
                ISketchPoint skpt2)
            {
                // pt must hold at least six values: the first three are one endpoint and the next
                // three the other.
                iid = num;
                ptx1 = pt[0];
                pty1 = pt[1];
                ptz1 = pt[2];
                ptx2 = pt[3];
                pty2 = pt[4];
                ptz2 = pt[5];
                swptid1 = pid1;
                swskpt1 = skpt1;
                swptid2 = pid2;
                swskpt2 = skpt2;
            }

            internal double getx1
            {
                get { return ptx1; }
            }

            internal double gety1
            {
                get { return pty1; }
            }

            internal double getz1
            {
                get { return ptz1; }
            }

            internal double getx2
            {
                get { return ptx2; }
            }

            internal double gety2
            {
                get { return pty2; }
            }

            internal double getz2
            {
                get { return ptz2; }
            }

            internal bool Contains(stPt p)
            {
                // Matching uses exact equality of x and y only. z is ignored, so points that
                // differ only in height count as the same, while points off by rounding do not
                // match.
                if ((getx1 == p.getx) && (gety1 == p.gety))
                {
                    return true;
                }
                else
                {
                    if ((getx2 == p.getx) && (gety2 == p.gety))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Returns the endpoint opposite p: end 2 when p equals end 1 in x and y, and otherwise
            /// end 1, so it gives a meaningful result only after Contains has matched p.
            /// </summary>
            internal stPt GetNext(stPt p)
            {
                if ((getx1 == p.getx) && (gety1 == p.gety))
                {
                    return (new stPt(getx2, gety2, getz2, swptid2, swskpt2));
                }
                else
                {
                    return (new stPt(getx1, gety1, getz1, swptid1, swskpt1));
                }
            }
        }

        internal struct stPt
        {
            public double ptx;
            public double pty;
            public double ptz;
            public object swptid1;
            public ISketchPoint swskpt1;

            /// <summary>
            /// Two-coordinate form; z is set to 0.
            /// </summary>
            internal stPt(
                double x,
                double y,
                object pid1,
                ISketchPoint skpt)
            {
                ptx = x;
                pty = y;
                ptz = 0;
                swptid1 = pid1;
                swskpt1 = skpt;
            }

            internal stPt(
                double x,
                double y,
                double z,
                object pid1,
                ISketchPoint skpt)
            {
                ptx = x;
                pty = y;
                ptz = z;
                swptid1 = pid1;
                swskpt1 = skpt;
            }

            internal double getx
            {
                get { return ptx; }
            }

            internal double gety
            {
                get { return pty; }
            }

            internal double getz
            {
                get { return ptz; }
            }

            /// <summary>
            /// Returns a new array on each read.
            /// </summary>
            internal double[] getpt
            {
                get { return new double[] { ptx, pty, ptz }; }
            }

            /// <summary>
            /// Equality, and with it == and !=, compares x and y exactly and ignores z and the
            /// sketch-point references. obj is cast straight to stPt, so any other type throws.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (((stPt)obj).getx == this.getx)
                {
                    if (((stPt)obj).gety == this.gety)
                    {
                        return true;
                    }
                }
                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public static bool operator ==(stPt P1, stPt P2)
            {
                return P1.Equals(P2);
            }

            public static bool operator !=(stPt P1, stPt P2)
            {
                return !P1.Equals(P2);
            }
        }

        internal struct stConResults : System.IComparable
        {
            /// <summary>
            /// ipos is the bottom start offset, and bdir is true for the up pass and false for the
            /// down pass, as BuildLgthChart sets them.
            /// </summary>
            public int ipos;
            public double dTotalLength;
            public int iExactMatches;
            public bool bdir;            

            public stConResults(int p, double lg, int xm,bool dir)
            {
                this.ipos = p;
                this.dTotalLength = lg;
                this.iExactMatches = xm;
                this.bdir = dir;
            }

            #region IComparable Members

            /// <summary>
            /// Orders by total length; comparing with anything other than an stConResults throws.
            /// </summary>
            public int CompareTo(object o1)
            {
                if (o1 is stConResults)
                {
                    stConResults strs1 = (stConResults)o1;
                    return this.dTotalLength.CompareTo(strs1.dTotalLength);
                }
                else
                    throw new ArgumentException("Object is not Connector Result");
            }

            #endregion
        }

        /// <summary>
        /// Compares an stConResults first argument with a plain double second argument by total
        /// length; any other pair of types throws.
        /// </summary>
        private class SortbyLength : IComparer
        {
            public SortbyLength() { }

            #region IComparer Members

            int IComparer.Compare(object o1, object o2)
            {
                if (o1 is stConResults && o2 is double)
                {
                    stConResults strs1 = (stConResults)o1;
                    return strs1.dTotalLength.CompareTo((double)o2);
                }

                else
                    throw new ArgumentException("Sort - Objects not correct");
            }

            #endregion
        }

        /// <summary>
        /// Works like SortbyLength but compares the exact-match count with an int.
        /// </summary>
        private class SortbyMatches : IComparer
        {
            public SortbyMatches() { }

            #region IComparer Members

            int IComparer.Compare(object o1, object o2)
            {
                if (o1 is stConResults && o2 is int)
                {
                    stConResults strs1 = (stConResults)o1;
                    return strs1.iExactMatches.CompareTo((int)o2);
                }

                else
                    throw new ArgumentException("Sort - Objects not correct");
            }

            #endregion
        }

        /// <summary>
        /// The name is copied when the struct is made and does not follow later renames of the
        /// feature.
        /// </summary>
        private struct RefCurve
        {
            public string Name;
            public IFeature swFeature;

            public RefCurve(IFeature F)
            {
                Name = F.Name;
                swFeature = F;
            }
        }
    }
}
