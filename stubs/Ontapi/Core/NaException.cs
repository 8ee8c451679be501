// Stands in for the controller client library's exceptions (GaldaLor.Ontapi, not available here).
using System;

namespace GaldaLor.Ontapi
{
    public class NaException : Exception
    {
        public NaException(string message) : base(message) { }
        public NaException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>Nothing answered at the host.</summary>
    public class NaConnectionException : NaException
    {
        public NaConnectionException(string message) : base(message) { }
        public NaConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    public class NaConnectionTimeoutException : NaConnectionException
    {
        public NaConnectionTimeoutException(string message) : base(message) { }
    }

    /// <summary>The user name or password was refused.</summary>
    public class NaAuthException : NaException
    {
        public NaAuthException(string message) : base(message) { }
    }

    /// <summary>The controller answered the call with an error number.</summary>
    public class NaErrnoException : NaException
    {
        public NaErrnoException(int errno, string message) : base(message)
        {
            Errno = errno;
        }

        public int Errno { get; private set; }
    }
}

namespace GaldaLor.Ontapi.ErrnoException
{
    // One class per error number that callers catch.
    public class EAPIERROR : NaErrnoException { public EAPIERROR(string m) : base(13001, m) { } }
    public class EAPIPRIVILEGE : NaErrnoException { public EAPIPRIVILEGE(string m) : base(13003, m) { } }
    public class EONTAPI_ENOENT : NaErrnoException { public EONTAPI_ENOENT(string m) : base(2, m) { } }
    public class EINTERNALERROR : NaErrnoException { public EINTERNALERROR(string m) : base(13114, m) { } }
    public class ESERVICEENABLED : NaErrnoException { public ESERVICEENABLED(string m) : base(13012, m) { } }
    public class ESERVICENOTENABLED : NaErrnoException { public ESERVICENOTENABLED(string m) : base(13013, m) { } }
    public class EONTAPI_ENOREG : NaErrnoException { public EONTAPI_ENOREG(string m) : base(13150, m) { } }
    public class EONTAPI_ENOREGKEY : NaErrnoException { public EONTAPI_ENOREGKEY(string m) : base(13151, m) { } }
    public class EOBJECTNOTFOUND : NaErrnoException { public EOBJECTNOTFOUND(string m) : base(15661, m) { } }
    public class EVOLUMEBUSY : NaErrnoException { public EVOLUMEBUSY(string m) : base(13017, m) { } }
    public class EAGGR_HYBRID : NaErrnoException { public EAGGR_HYBRID(string m) : base(14420, m) { } }
    public class EDUPLICATEENTRY : NaErrnoException { public EDUPLICATEENTRY(string m) : base(13130, m) { } }
    public class ELICENSE : NaErrnoException { public ELICENSE(string m) : base(13115, m) { } }
}
