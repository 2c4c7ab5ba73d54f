using System;

namespace SOLRINOR
{
	/// <summary>
	/// This exception is thrown when a there are problems with the currently open profile
	/// </summary>
	public class ProfileException:ApplicationException
	{
        /// <summary>
        /// Carries only a message describing the profile problem.
        /// </summary>
        public ProfileException(String Message) : base(Message) { }
	}
}
