/*
 * Generic retrieval of item lists through API commands. TCmd is an NaApi<TResult> command that the
 * new() constraint lets implementations construct, and TItem is the element type returned. The
 * overloads add a query item or array, or scope the results to a vserver.
 */
using System.Collections.Generic;

using DataONTAP.C;
using DataONTAP.C.Types;
using log4net;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
	public interface IClusterIterator {
		IList<TItem> GetItems<TCmd, TItem, TResult>() where TCmd : NaApi<TResult>, new();
		IList<TItem> GetItems<TCmd, TItem, TResult>(TItem[] query) where TCmd : NaApi<TResult>, new();
	    IList<TItem> GetItems<TCmd, TItem, TResult>(TItem query) where TCmd : NaApi<TResult>, new();
		IList<TItem> GetItemsForVserver<TCmd, TItem, TResult>(string vserver) where TCmd : NaApi<TResult>, new();
		IList<TItem> GetItemsForVserver<TCmd, TItem, TResult>(string vserver, TItem query) where TCmd : NaApi<TResult>, new();
	}
}
