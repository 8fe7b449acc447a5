/*
 * Holds a drawing export profile and stores it as XML in a config file under the user's local
 * application data path. The profile is a set of format switches, a version string and
 * filename-suffix switches. Every property setter marks the profile as changed, and SaveDRWProfile
 * writes the file only when that flag is set. LoadDRWProfile reads the file back into this
 * instance without setting the flag, so a load followed by a save writes nothing until a property
 * is assigned.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace PelroVan.Addin.swPwrPak
{
	[Serializable]
	public class cXTlsDrwProfile
	{
		/// <summary>
		/// This is the dirty flag. It is private and has no property, so XmlSerializer, which
		/// writes only public read/write members, never stores it.
		/// </summary>
		[NonSerialized]
		private bool mDrwProfileChanged;

		private string mProfileName;
		private string mVer;
		private bool mDxf;
		private bool mDwg;
		private bool mEdrw;
		private bool mJpeg;
		private bool mTif;
		private bool mPdf;
		private bool mAddInitials;
		private bool mAddRev;
		private bool mAddToolNum;
		private bool mAddDate;
		private bool mAddSheet;

		/// <summary>
		/// The defaults are the name "Default", version "R13", every switch off and the changed
		/// flag clear, so saving a fresh instance writes no file. XmlSerializer also needs this
		/// parameterless constructor to build the object it deserializes.
		/// </summary>
		public cXTlsDrwProfile()
			: this(false, "Default", "R13", false, false, false, false, false, false, false, false, false, false, false)
		{ }

		public cXTlsDrwProfile(bool xChange, string xName, string xVer, bool xdxf, bool xdwg, bool xedrw, bool xjpeg, bool xtif,
			bool xpdf, bool xaddInitials, bool xaddRev, bool xaddToolnum, bool xaddDate, bool xaddSheet)
		{
			mDrwProfileChanged = xChange;
			mProfileName = xName;
			mVer = xVer;
			mDxf = xdxf;
			mDwg = xdwg;
			mEdrw = xedrw;
			mJpeg = xjpeg;
			mTif = xtif;
			mPdf = xpdf;
			mAddInitials = xaddInitials;
			mAddRev = xaddRev;
			mAddToolNum = xaddToolnum;
			mAddDate = xaddDate;
			mAddSheet = xaddSheet;
		}

		public string ProfileName
		{
			get { return mProfileName; }
			set { mProfileName = value; mDrwProfileChanged = true; }
		}

		public string XdxfdwgVer
		{
			get { return mVer; }
			set { mVer = value; mDrwProfileChanged = true; }
		}

		public bool XDxf
		{
			get { return mDxf; }
			set { mDxf = value; mDrwProfileChanged = true; }
		}

		public bool XDwg
		{
			get { return mDwg; }
			set { mDwg = value; mDrwProfileChanged = true; }
		}

		public bool XEdrw
		{
			get { return mEdrw; }
			set { mEdrw = value; mDrwProfileChanged = true; }
		}

		public bool XJpeg
		{
			get { return mJpeg; }
			set { mJpeg = value; mDrwProfileChanged = true; }
		}

		public bool XTif
		{
			get { return mTif; }
			set { mTif = value; mDrwProfileChanged = true; }
		}

		public bool XPdf
		{
			get { return mPdf; }
			set { mPdf = value; mDrwProfileChanged = true; }
		}

		public bool XAddInitials
		{
			get { return mAddInitials; }
			set { mAddInitials = value; mDrwProfileChanged = true; }
		}

		public bool XAddRev
		{
			get { return mAddRev; }
			set { mAddRev = value; mDrwProfileChanged = true; }
		}

		public bool XAddToolNum
		{
			get { return mAddToolNum; }
			set { mAddToolNum = value; mDrwProfileChanged = true; }
		}

		public bool XAddDate
		{
			get { return mAddDate; }
			set { mAddDate = value; mDrwProfileChanged = true; }
		}

		public bool XAddSheet
		{
			get { return mAddSheet; }
			set { mAddSheet = value; mDrwProfileChanged = true; }
		}

		/// <summary>
		/// Returns the flag as it stood on entry, and the flag is not reset after writing. Only
		/// UnauthorizedAccessException is caught and shown, so other I/O or serialization errors
		/// reach the caller, while the finally block still closes the writer.
		/// </summary>
		public bool SaveDRWProfile()
		{
			if (mDrwProfileChanged)
			{
				StreamWriter myStreamWriter = null;

				try
				{
					XmlSerializer mySerializer = new XmlSerializer(typeof(cXTlsDrwProfile));
					myStreamWriter = new StreamWriter(Application.LocalUserAppDataPath + "SW-XTls-Drw.config", false);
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
			return mDrwProfileChanged;
		}

		public bool LoadDRWProfile()
		{
			FileStream myFileStream = null;
			XmlSerializer mySerializer = null;
			bool myResult = false;

			try
			{
				mySerializer = new XmlSerializer(typeof(cXTlsDrwProfile));
				FileInfo myFileInfo = new FileInfo(Application.LocalUserAppDataPath + "SW-XTls-Drw.config");

				if (myFileInfo.Exists)
				{
					myFileStream = myFileInfo.OpenRead();
					// Deserializing goes through the public setters and marks the temporary object
					// changed. Copying its values into the backing fields keeps this instance's
					// flag unchanged.
					var myDrwProfileDetails = (cXTlsDrwProfile)mySerializer.Deserialize(myFileStream);

					mProfileName = myDrwProfileDetails.ProfileName;
					mVer = myDrwProfileDetails.XdxfdwgVer;
					mDxf = myDrwProfileDetails.XDxf;
					mDwg = myDrwProfileDetails.XDwg;
					mEdrw = myDrwProfileDetails.XEdrw;
					mJpeg = myDrwProfileDetails.XJpeg;
					mTif = myDrwProfileDetails.XTif;
					mPdf = myDrwProfileDetails.XPdf;
					mAddInitials = myDrwProfileDetails.XAddInitials;
					mAddRev = myDrwProfileDetails.XAddRev;
					mAddToolNum = myDrwProfileDetails.XAddToolNum;
					mAddDate = myDrwProfileDetails.XAddDate;
					mAddSheet = myDrwProfileDetails.XAddSheet;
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
			// Returns true only when the file existed and was read. A missing file leaves every
			// value as it was.
			return myResult;
		}
	}

}
