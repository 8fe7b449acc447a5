/*
 * Holds a part export profile and stores it as XML in SW-XTls-Prt.config, in a Data folder beside
 * the starting executable. The profile covers format switches, name-suffix switches with their
 * texts, and ACIS, IGES and STEP options. Each property setter marks the profile as changed, and
 * SavePrtProfile writes the file only while that flag is set. LoadPrtProfile replaces the current
 * values from the file without touching the flag, so the usual order is to construct, load, let
 * the user edit through the properties, then save.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace PelroVan.Addin.swPwrPak
{
	[Serializable]
	public class cXTlsPrtProfile
	{

		/// <summary>
		/// This is the dirty flag. It has no public property, so XmlSerializer never writes it, and
		/// every deserialized copy starts from whatever its setters leave behind.
		/// </summary>
		[NonSerialized]
		private bool mPrtProfileChanged;
		private string mProfileName;

		private bool mSAT;
		private bool mSTEP;
		private bool mIGES;
		private bool mJPEG;
		private bool mTIF;

		// Other tab variables 
		private bool mAddInitials;
		private string mInitials;
		private bool mAddRev;
		private string mRev;
		private bool mAddToolNum;
		private string mToolNum;
		private bool mAddDate;

		// Export ACIS tab variables
		private bool mACISSolid;
		private bool mACIS3DCurve;
		private bool mACISExportSketch;
		private string mACISVer;
		private string mACISUnits;
		private bool mMultibody;

		// Export IGES tab variables
		private bool mIGESSolid;
		private string mIGESSolidType;
		private bool mIGESWire;
		private string mIGESWireType;
		private string mIGESSurfaceRep;

		// Export STEP tab variables
		private bool mSTEPSolid;
		private bool mSTEP3DCurves;
		private bool mSTEPExportSketch;
		private bool mSTEPConfig;

		/// <summary>
		/// The default is named "Default", with every switch false, every text empty and the
		/// changed flag clear. A fresh instance therefore saves nothing until a property is set.
		/// XmlSerializer also needs this parameterless constructor.
		/// </summary>
		public cXTlsPrtProfile()
				: this(false, "Default", false, false, false, false, false, false, "", false, "", false, "", false, false, false, false, "", "", false,
				false, "", false, "", "", false, false, false, false)
		{ }

		/// <summary>
		/// Arguments map one-to-one, in order, onto the fields below. Many neighbouring parameters
		/// share a type, so an argument shifted by one position still compiles and lands in the
		/// wrong setting.
		/// </summary>
		public cXTlsPrtProfile(bool xChange, string xProfileName, bool xSAT, bool xSTEP, bool xIGES, bool xJPEG, bool xTIF, bool xAddInitials, string xInitials,
			bool xAddRev, string xRev, bool xAddToolNum, string xToolNum, bool xAddDate, bool xACISSolid, bool xACIS3DCurve, bool xACISExportSketch, string xACISVer, string xACISUnits,
			bool xMultibody, bool xIGESSolid, string xIGESSolidType, bool xIGESWire, string xIGESWireType, string xIGESSurfaceRep, bool xSTEPSolid, bool xSTEP3DCurves,
			bool xSTEPExportSketch, bool xSTEPConfig)
		{
			mPrtProfileChanged = xChange;
			mProfileName = xProfileName;
			mSAT = xSAT;
			mSTEP = xSTEP;
			mIGES = xIGES;
			mJPEG = xJPEG;
			mTIF = xTIF;
			mAddInitials = xAddInitials;
			mInitials = xInitials;
			mAddRev = xAddRev;
			mRev = xRev;
			mAddToolNum = xAddToolNum;
			mToolNum = xToolNum;
			mAddDate = xAddDate;
			mACISSolid = xACISSolid;
			mACIS3DCurve = xACIS3DCurve;
			mACISExportSketch = xACISExportSketch;
			mACISVer = xACISVer;
			mACISUnits = xACISUnits;
			mMultibody = xMultibody;
			mIGESSolid = xIGESSolid;
			mIGESSolidType = xIGESSolidType;
			mIGESWire = xIGESWire;
			mIGESWireType = xIGESWireType;
			mIGESSurfaceRep = xIGESSurfaceRep;
			mSTEPSolid = xSTEPSolid;
			mSTEP3DCurves = xSTEP3DCurves;
			mSTEPExportSketch = xSTEPExportSketch;
			mSTEPConfig = xSTEPConfig;
		}

		/// <summary>
		/// Each setter sets the changed flag even when the new value equals the old one. Assigning
		/// ProfileName its current text still makes the next save write the file.
		/// </summary>
		public string ProfileName { get { return mProfileName; } set { mProfileName = value; mPrtProfileChanged = true; } }

		public bool XSAT { get { return mSAT; } set { mSAT = value; mPrtProfileChanged = true; } }

		public bool XSTEP { get { return mSTEP; } set { mSTEP = value; mPrtProfileChanged = true; } }

		public bool XIGES { get { return mIGES; } set { mIGES = value; mPrtProfileChanged = true;	} }

		public bool XJPEG { get { return mJPEG; } set { mJPEG = value; mPrtProfileChanged = true; } }

		public bool XTIF { get { return mTIF; } set { mTIF = value; mPrtProfileChanged = true; } }

		public bool XAddInitials { get { return mAddInitials; } set { mAddInitials = value; mPrtProfileChanged = true; } }

		public string XInitials { get { return mInitials; } set { mInitials = value; mPrtProfileChanged = true; } }

		public bool XAddRev { get { return mAddRev; } set { mAddRev = value; mPrtProfileChanged = true; } }

		public string XRev { get { return mRev; } set { mRev = value; mPrtProfileChanged = true; } }

		public bool XAddToolNum { get { return mAddToolNum; } set { mAddToolNum = value; mPrtProfileChanged = true; } }

		public string XToolNum { get { return mToolNum; } set { mToolNum = value; mPrtProfileChanged = true; } }

		public bool XAddDate { get { return mAddDate; } set { mAddDate = value; mPrtProfileChanged = true; } }

		public bool XACISSolid { get { return mACISSolid; } set { mACISSolid = value; mPrtProfileChanged = true; } }

		public bool XACIS3DCurve { get { return mACIS3DCurve; } set { mACIS3DCurve = value; mPrtProfileChanged = true; } }

		public bool XACISExportSketch { get { return mACISExportSketch; } set { mACISExportSketch = value; mPrtProfileChanged = true; } }

		public string XACISVer { get { return mACISVer; } set { mACISVer = value; mPrtProfileChanged = true; } }

		public string XACISUnits { get { return mACISUnits; } set { mACISUnits = value; mPrtProfileChanged = true; } }

		public bool XMultibody { get { return mMultibody; } set { mMultibody = value; mPrtProfileChanged = true; } }

		public bool XIGESSolid { get { return mIGESSolid; } set { mIGESSolid = value; mPrtProfileChanged = true; } }

		public string XIGESSolidType { get { return mIGESSolidType; } set { mIGESSolidType = value; mPrtProfileChanged = true; } }

		public bool XIGESWire { get { return mIGESWire; } set { mIGESWire = value; mPrtProfileChanged = true; } }

		public string XIGESWireType { get { return mIGESWireType; } set { mIGESWireType = value; mPrtProfileChanged = true; } }

		public string XIGESSurfaceRep { get { return mIGESSurfaceRep; } set { mIGESSurfaceRep = value; mPrtProfileChanged = true; } }

		public bool XSTEPSolid { get { return mSTEPSolid; } set { mSTEPSolid = value; mPrtProfileChanged = true; } }

		public bool XSTEP3DCurves { get { return mSTEP3DCurves; } set { mSTEP3DCurves = value; mPrtProfileChanged = true; } }

		public bool XSTEPExportSketch { get { return mSTEPExportSketch; } set { mSTEPExportSketch = value; mPrtProfileChanged = true; } }

		public bool XSTEPConfig { get { return mSTEPConfig; } set { mSTEPConfig = value; mPrtProfileChanged = true; } }

		/// <summary>
		/// Returns the changed flag as it stood on entry, and the flag is not cleared after
		/// writing. A second call therefore writes the file again. Only UnauthorizedAccessException
		/// is caught and shown in a message box; other errors propagate after the finally block
		/// closes the writer.
		/// </summary>
		public bool SavePrtProfile()
		{
			if (mPrtProfileChanged)
			{
				StreamWriter myStreamWriter = null;

				try
				{
					XmlSerializer mySerializer = new XmlSerializer(typeof(cXTlsPrtProfile));
					// The path is the startup directory plus "\Data\...". If that Data folder does
					// not exist, StreamWriter throws DirectoryNotFoundException, which is not
					// caught here. Passing false replaces any earlier file rather than appending
					// to it.
					myStreamWriter = new StreamWriter(Application.StartupPath + @"\Data\SW-XTls-Prt.config", false);
					mySerializer.Serialize(myStreamWriter, this);
				}
				catch (UnauthorizedAccessException myException)
				{
					System.Windows.Forms.MessageBox.Show(myException.Message);
				}
				finally
				{
					if (myStreamWriter != null)
						myStreamWriter.Close();
				}
			}
			return mPrtProfileChanged;
		}

		/// <summary>
		/// Returns true only when the file exists and deserializes. When the file is missing, every
		/// current value stays as it was and the result is false. Malformed XML makes XmlSerializer
		/// throw InvalidOperationException, which is not caught.
		/// </summary>
		public bool LoadPrtProfile()
		{
			FileStream myFileStream = null;
			XmlSerializer mySerializer = null;
			bool myResult = false;

			try
			{
				mySerializer = new XmlSerializer(typeof(cXTlsPrtProfile));
				FileInfo myFileInfo = new FileInfo(Application.StartupPath + @"\Data\SW-XTls-Prt.config");

				if (myFileInfo.Exists)
				{
					myFileStream = myFileInfo.OpenRead();
					// XmlSerializer fills the temporary object through its public setters, which
					// marks that object changed. Its private fields are read directly, which C#
					// allows within the same class, and copying into this instance's fields leaves
					// this instance's changed flag untouched.
					var myPrtProfileDetails = (cXTlsPrtProfile)mySerializer.Deserialize(myFileStream);

					// ProfileName is read through its getter, which returns the same backing field
					// the other lines copy directly.
					mProfileName = myPrtProfileDetails.ProfileName;
					mSAT = myPrtProfileDetails.mSAT;
					mSTEP = myPrtProfileDetails.mSTEP;
					mIGES = myPrtProfileDetails.mIGES;
					mJPEG = myPrtProfileDetails.mJPEG;
					mTIF = myPrtProfileDetails.mTIF;
					mAddInitials = myPrtProfileDetails.mAddInitials;
					mInitials = myPrtProfileDetails.mInitials;
					mAddRev = myPrtProfileDetails.mAddRev;
					mRev = myPrtProfileDetails.mRev;
					mAddToolNum = myPrtProfileDetails.mAddToolNum;
					mToolNum = myPrtProfileDetails.mToolNum;
					mAddDate = myPrtProfileDetails.mAddDate;
					mACISSolid = myPrtProfileDetails.mACISSolid;
					mACIS3DCurve = myPrtProfileDetails.mACIS3DCurve;
					mACISExportSketch = myPrtProfileDetails.mACISExportSketch;
					mACISVer = myPrtProfileDetails.mACISVer;
					mACISUnits = myPrtProfileDetails.mACISUnits;
					mMultibody = myPrtProfileDetails.mMultibody;
					mIGESSolid = myPrtProfileDetails.mIGESSolid;
					mIGESSolidType = myPrtProfileDetails.mIGESSolidType;
					mIGESWire = myPrtProfileDetails.mIGESWire;
					mIGESWireType = myPrtProfileDetails.mIGESWireType;
					mIGESSurfaceRep = myPrtProfileDetails.mIGESSurfaceRep;
					mSTEPSolid = myPrtProfileDetails.mSTEPSolid;
					mSTEP3DCurves = myPrtProfileDetails.mSTEP3DCurves;
					mSTEPExportSketch = myPrtProfileDetails.mSTEPExportSketch;
					mSTEPConfig = myPrtProfileDetails.mSTEPConfig;
					myResult = true;
				}
			}
			catch (UnauthorizedAccessException myException)
			{
				MessageBox.Show(myException.Message);
			}
			finally
			{
				if (myFileStream != null)
					myFileStream.Close();
			}

			// A true result means the file was found and read, not that any value differs from
			// before.
			return myResult;
		}
	}
}
