/*
 * Holds mail server settings and builds a host string from them. An IPv6 literal is put in
 * brackets, and "user:password@" is added in front when credentials are required and both values
 * are present. Two servers are equal when they produce the same host string.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace DataONTAP.SystemSetup.Model
{
   public class MailServer
   {
      public string Host { get; set; }
      public bool CredentialsRequired { get; set; }
      public string UserName { get; set; }
      public string Password { get; set; }

      /// <summary>
      /// Example: Host "::1", CredentialsRequired true, UserName "a" and Password "b" give
      /// "a:b@[::1]". A null or empty Host is returned unchanged.
      /// </summary>
      public string GetHostString()
      {
         var host = Host;

         if (!string.IsNullOrEmpty(host))
         {
            host = IsIPv6(Host) ? string.Format("[{0}]", Host) : Host;

            if (CredentialsRequired && !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
            {
               host = string.Format("{0}:{1}@{2}", UserName, Password, host);
            }
         }

         return host;
      }

      public bool IsIPv6()
      {
         return this.Host == null ? false : IsIPv6(this.Host);
      }

      /// <summary>
      /// Only text that parses as an IPv6 address counts, so host names and IPv4 addresses give
      /// false.
      /// </summary>
      private bool IsIPv6(string ipString)
      {
         IPAddress address = null;
         return IPAddress.TryParse(ipString, out address) && address.AddressFamily == AddressFamily.InterNetworkV6; ;
      }

      public override bool Equals(object obj)
      {
         var compareTo = obj as MailServer;
         bool result = (compareTo != null) && (compareTo.GetHostString().CompareTo(this.GetHostString()) == 0);
         return result;
      }
   }
}
