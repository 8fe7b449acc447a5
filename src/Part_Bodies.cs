/*
 * Picks the largest body of a part by volume and exposes its name, colour and SolidWorks body.
 * Each constructor fills BodyArray with one entry per body, sorts it with SortbyVolume so the
 * biggest comes first, and copies entry 0 into the public fields. The document constructor reads
 * solid bodies and their material colours, while the array constructor uses the caller's bodies
 * and leaves the colour at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PelroVan.Addin.swPwrPak
{
    class Part_Bodies
    {
        public string Name;
        public RGBColor BodyColor;
        public SolidWorks.Interop.sldworks.Body2 swBody;
        /// <summary>
        /// Keeps a body with its name, volume and colour so they sort together. The three-argument
        /// form sets an all-zero colour.
        /// </summary>
        internal struct ZALVINIABody
        {
            internal string name;
            internal double volume;
            internal RGBColor bodycolor;
            internal SolidWorks.Interop.sldworks.Body2 swBody;
            internal ZALVINIABody(string n, double v, RGBColor c, SolidWorks.Interop.sldworks.Body2 body)
            {
                name = n;
                volume = v;
                bodycolor = c;
                swBody = body;
            }
            internal ZALVINIABody(string n, double v, SolidWorks.Interop.sldworks.Body2 body)
            {
                name = n;
                volume = v;
                bodycolor = new RGBColor();
                swBody = body;
            }
        }
        /// <summary>
        /// Sorts by descending volume because it compares the second body to the first. For
        /// example, volumes 2 and 5 give 5.CompareTo(2) = 1, so 5 sorts ahead. An entry that is not
        /// a ZALVINIABody throws.
        /// </summary>
        class SortbyVolume : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(Object o1, Object o2)
            {
                if ((o1 is ZALVINIABody) && (o2 is ZALVINIABody))
                {
                    ZALVINIABody b1 = (ZALVINIABody)o1;
                    ZALVINIABody b2 = (ZALVINIABody)o2;
                    return (b2.volume.CompareTo(b1.volume));
                }
                throw new ArgumentException("Sort - Objects not correct");
            }
        }
        /// <summary>
        /// Shared by both selection methods and only ever added to, so a second call on the same
        /// instance sorts the earlier entries in with the new ones.
        /// </summary>
        System.Collections.ArrayList BodyArray = new System.Collections.ArrayList(20);
        internal Part_Bodies(SolidWorks.Interop.sldworks.IModelDoc2 idoc)
        {
            ZALVINIABody mvb = GetMaxVolumeBody(idoc);
            Name = mvb.name;
            BodyColor = mvb.bodycolor;
            swBody = mvb.swBody;
        }
        internal Part_Bodies(object[] Bodies)
        {
            ZALVINIABody mvb = ShowMaxVolumeBody(Bodies);
            Name = mvb.name;
            BodyColor = mvb.bodycolor;
            swBody = mvb.swBody;
        }
        internal ZALVINIABody GetMaxVolumeBody(SolidWorks.Interop.sldworks.IModelDoc2 idoc)
        {
            // Filter 0 asks for solid bodies, and the cast requires a part document. Element 3 of
            // GetMassProperties is the volume used for sorting.
            object[] allBodies = (object[])((SolidWorks.Interop.sldworks.IPartDoc)idoc).GetBodies2(0, false);
            if(allBodies!=null)
            { 
            foreach (object vBody in allBodies)
            {
                SolidWorks.Interop.sldworks.Body2 body = vBody as SolidWorks.Interop.sldworks.Body2;
                double[] m = body.GetMassProperties(0);
                double[] c = body.MaterialPropertyValues2;
                // The body's material colour is used first, then the document's, then nine zeros,
                // so RGBColor always receives an array with at least three values.
                if (c == null)
                {
                    c = idoc.MaterialPropertyValues;
                }
                if (c == null)
                {
                    c = new double[9];
                }
                RGBColor z = new RGBColor(c);
                ZALVINIABody p = new ZALVINIABody(body.Name, m[3], z, body);
                BodyArray.Add(p);
            }
        }
            //Begin Sort
            SortbyVolume s = new SortbyVolume();
            BodyArray.Sort(s);
            //End sort
            // With no bodies an empty entry is returned: no name, no body and an all-zero colour.
            return BodyArray.Count > 0 ? (ZALVINIABody)BodyArray[0] : new ZALVINIABody(null, 0, null);

        }
        /// <summary>
        /// Bodies must be non-null and hold at least one body, since entry 0 is read without a
        /// count check.
        /// </summary>
        internal ZALVINIABody ShowMaxVolumeBody(object[] Bodies)
        {
            double[] m;
            foreach (object vBody in Bodies)
            {
                SolidWorks.Interop.sldworks.Body2 body = vBody as SolidWorks.Interop.sldworks.Body2;
                m = body.GetMassProperties(0);
                ZALVINIABody p = new ZALVINIABody(body.Name, m[3],body);
                BodyArray.Add(p);
            }
            //Begin Sort
            SortbyVolume s = new SortbyVolume();
            BodyArray.Sort(s);
            //End sort
            return (ZALVINIABody)BodyArray[0];
        }
        
    }
}
