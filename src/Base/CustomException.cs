/*
 * Exception whose Message is the base exception text followed directly by an optional extra
 * string; with the parameterless constructor that string stays empty, so Message adds nothing.
 */
using System;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for CustomException.
	/// </summary>
	public class CustomException: Exception
    {
        private string m_strExceptionInfo = "";

	    public CustomException()
        {}

        public CustomException(string strExceptionInfo)
        {
            m_strExceptionInfo = strExceptionInfo;
        }

        public override string Message
        {
            get
            {
                string strFullMessage = base.Message;

                if (m_strExceptionInfo != null)
                {
                    // No separator is inserted between the two texts.
                    strFullMessage += m_strExceptionInfo;
                }
                    
                return (strFullMessage);
            }
        }
	}
}
