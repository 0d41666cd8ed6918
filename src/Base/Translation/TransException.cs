/*
 * Defines an exception type that carries only a message string.
 */
using System;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation
{
	public class TransException : Exception
	{
		public TransException(string message) : base(message)
		{
		}
	}
}
