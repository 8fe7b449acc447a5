/*
 * On construction, enumerates the sheet bodies of a part document and reads each body's name and
 * mass properties.
 */
using System;
using System.Collections;

namespace PelroVan.Addin.swPwrPak
{
    class Part_Surfaces
    {
        System.Collections.ArrayList BodyArray = new System.Collections.ArrayList(20);
        public Part_Surfaces(SolidWorks.Interop.sldworks.IModelDoc2 idoc)
        {
            GetSurfaceColor(idoc);
        }
        internal void GetSurfaceColor(SolidWorks.Interop.sldworks.IModelDoc2 idoc)
        {
            double[] m = new double[20];

            // Filter 1 selects sheet (surface) bodies. A part with none returns null, and the loop
            // is skipped.
            object[] allBodies = (object[])((SolidWorks.Interop.sldworks.IPartDoc)idoc).GetBodies2(1, false);
            if (allBodies != null)
            {
                foreach (object vBody in allBodies)
                {
                    SolidWorks.Interop.sldworks.IBody2 body = vBody as SolidWorks.Interop.sldworks.IBody2;
                    String f = body.Name;
                    m = body.GetMassProperties(0);
                }
            }
        }
    }
}
