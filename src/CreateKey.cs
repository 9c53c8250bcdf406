/*
 * Builds the registration key and decodes registration codes, as a lazily created singleton that
 * RegisterProgram calls. GetKey hashes "<last 13 characters of the device id>_<endDate>" through
 * DESKey.MD5Encrypt.
 */
using UnityEngine;
using System;

	public class CreateKey
	{
		private static CreateKey instance;

		private string endDate = "1477670400";//2016.10.29;

        public CreateKey()
        {
        }

		public string EndDate {
			get {
				return endDate;
			}
			set {
				endDate = value;
		
			}
		}


		public static CreateKey Instance {
			get {
				if (instance == null) {
					instance = new CreateKey ();
				}
				return instance;
			}
		}

		public string EndDate1 {
			get {
				return endDate;
			}
			set {
				endDate = value;
			}
		}

		public string GetKey ()
		{
			string mcaineId = getMachineID ();
			string endDate = EndDate;
		    string allstr = mcaineId + "_" + endDate;
			string regeditStr = DESKey.MD5Encrypt (allstr);
			return regeditStr;
		}

		public string getMachineID ()
		{
			string machineID = SystemInfo.deviceUniqueIdentifier;
			int idLenth = 13;
			// Takes the last 13 characters, and throws if the identifier is shorter than that.
			machineID = machineID.Substring (machineID.Length - idLenth, idLenth);
			return machineID;
		}

		public string GetTimeStamp ()
		{
			// Whole seconds since the Unix epoch in UTC, in the same unit as the number after the
			// underscore in a code.
			return Convert.ToInt64 ((System.DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString ();
		}

		public string unpackCode (string codeStr)
		{
			string str = codeStr;
			// Line breaks are removed before decoding. A failed or empty decode becomes "asd_asd",
			// which has a non-numeric date part, so callers read it as an unusable code.
			str = codeStr.Replace ("\r\n", string.Empty);
			try {
				
				str = DESKey.MD5Decrypt (str);
			} catch {
				str = "asd_asd";
			}
			if (str == string.Empty) {
				str = "asd_asd";
			}
			return str;
		}
	}
