/*
 * Reads and writes registry values on a storage controller, retrying each call once after a
 * three-second pause if the first attempt throws EONTAPI_ENOREG. Usage counters are stored as
 * integer strings under "state.usage." plus a product subkey.
 */
using System;
using System.Globalization;
using GaldaLor.Ontapi.ErrnoException;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
	public class RegistryService : IRegistryService
	{
		private IStorageController controller;

		public RegistryService(IStorageController controller)
		{
			this.controller = controller;
		}

		public void Set(string key, string value)
		{
			var command = new RegistrySet { RegistryKey = key, RegistryValue = value };
			RegistryRetryIfNotReady(command);
		}

		public string Get(string key)
		{
			var command = new RegistryGet { RegistryKey = key };
			var response = RegistryRetryIfNotReady(command);

			return response.RegistryValue;
		}

		/// <summary>
		/// Only EONTAPI_ENOREG triggers the single retry; a second failure or any other exception
		/// reaches the caller.
		/// </summary>
		private TResult RegistryRetryIfNotReady<TResult>(GaldaLor.Ontapi.NaApi<TResult> command)
		{
			try
			{
				return controller.Invoke(command);
			}
			catch (EONTAPI_ENOREG)
			{
				Util.Instance.ThreadSleep(TimeSpan.FromMilliseconds(3000));
				return controller.Invoke(command);
			}
		}

		public void IncrementUsage(string productSubKey)
		{
			int value = 0;
			try
			{
				// A missing key or an unparsable value leaves value at 0, so the counter restarts
				// at 1; a stored "4" becomes "5".
				var usage = this.Get(GetUsageKey(productSubKey));
				int.TryParse(usage, out value);
			}
			catch (EONTAPI_ENOREGKEY)
			{ }

			this.SetUsage(productSubKey, value + 1);
		}

		public void SetUsage(string productSubKey, int value)
		{
			this.Set(GetUsageKey(productSubKey), value.ToString(CultureInfo.InvariantCulture));
		}

		static private string GetUsageKey(string productSubKey)
		{
			return "state.usage." + productSubKey;
		}
	}
}
