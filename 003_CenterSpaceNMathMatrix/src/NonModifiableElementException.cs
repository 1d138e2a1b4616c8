using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Thrown when attempting to set the value of an element of a matrix that is
    /// non-modifiable.
    /// </summary>
    public class NonModifiableElementException : NMathException
    {
        #region constructors

        /// <summary>
        /// Built once per application domain, and not read anywhere in this class, so it exists
        /// only for what the LicenseChecker constructor does. Removing the field drops that check
        /// for this type. With no static constructor, the runtime decides when the initializer
        /// runs, as long as it is before the field is first accessed. Creating an exception is
        /// therefore not guaranteed to trigger it at that exact moment. If the check ever has to
        /// run at a fixed time, adding a static constructor would pin it to the type's first use.
        /// </summary>
        static LicenseChecker license = new LicenseChecker();

        /// <overloads>Initializes a new instance of the 
        /// <b>NonModifiableElementException</b> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the 
        /// <b>NonModifiableElementException</b> class with default values for 
        /// the <see cref="NMathException.Message"/> and 
        /// <see cref="NMathException.InnerException"/> properties.
        /// </summary>
        public NonModifiableElementException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <b>NonModifiableElementException</b> class with a specified error 
        /// message.
        /// </summary>
        /// <param name="s">The message that describes the error.</param>
        public NonModifiableElementException( string s )
            : base( s )
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <b>NonModifiableElementException</b> class with a specified error 
        /// message and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="s">The message that describes the error.</param>
        /// <param name="e">The exception that is the cause of the current 
        /// exception. If the <b>innerException</b> parameter is not null , the 
        /// current exception is raised in a catch block that handles the inner 
        /// exception.</param>
        public NonModifiableElementException( string s, System.Exception e )
            : base( s, e )
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <b>NonModifiableElementException</b> class from serilaized data.
        /// </summary>
        /// <param name="info"> The 
        /// <see cref="System.Runtime.Serialization.SerializationInfo"/> that 
        /// holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">The 
        /// <see cref="System.Runtime.Serialization.StreamingContext"/> that 
        /// contains contextual information about the source or destination.
        /// </param>
        protected NonModifiableElementException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context )
            : base( info, context )
        {
        }

        #endregion constructors
    }
}
