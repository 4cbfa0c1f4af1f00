/*
 * Declares enums and structs named after Windows security token types: impersonation levels,
 * elevation types, a SID pointer with attributes, a mandatory label and an elevation flag.
 */
using System;
using System.Security.Principal;

namespace CSUACSelfElevation
{
	enum SECURITY_IMPERSONATION_LEVEL
	{
		SecurityAnonymous,
		SecurityIdentification,
		SecurityImpersonation,
		SecurityDelegation,
	}

	enum TOKEN_ELEVATION_TYPE
	{
		/// <summary>
		/// Numbering starts at 1, so Full is 2 and Limited is 3.
		/// </summary>
		TokenElevationTypeDefault = 1,
		TokenElevationTypeFull,
		TokenElevationTypeLimited,
	}

	struct SID_AND_ATTRIBUTES
	{
		public IntPtr Sid;
		public Int32 Attributes;
	}

	struct TOKEN_MANDATORY_LABEL
	{
		public SID_AND_ATTRIBUTES Label;
	}

	struct TOKEN_ELEVATION
	{
		public Int32 TokenIsElevated;
	}
}
