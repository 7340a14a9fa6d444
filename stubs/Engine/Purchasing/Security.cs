// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and its generated key
// classes. There are no store keys here (the tangles' Data() is empty), so the validator rejects
// every receipt with an IAPSecurityException.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt { }

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			ServiceLog.Call("UnityIAP", "Validate", unityIAPReceipt);
			throw new IAPSecurityException("No store key to check the receipt against: the receipt is rejected.");
		}
	}

	public class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
	public class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
