using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
   /// <summary>
   /// Serializable class to compute singular value decompositions
   /// of <see cref="FloatComplexMatrix"/> objects.
   /// </summary>
   ///
   /// <remarks> 
   /// <para>
   /// This class can be used on its own to create new 
   /// <see cref="FloatComplexSVDecomp"/> objects, which hold the 
   /// decompositions of the <see cref="FloatComplexMatrix"/> 
   /// objects passed to it.
   /// </para>
   /// 
   /// <para>
   /// This class is the recommended way to compute decompositions when you
   /// require the truncated singular value decomposition of multiple
   /// matrices. The nature of the decomposition
   /// (what vectors and values will be computed) is controlled by the
   /// public properties <see cref="ComputeLeftVectors"/>, <see
   /// cref="ComputeRightVectors"/>, <see cref="ComputeFull"/>, and <see
   /// cref="Tolerance"/>.
   /// (before the call the decomposition is computed).
   /// </para>
   /// </remarks> 
   ///
   /// <seealso cref="FloatComplexSVDecomp"/>
   /// <seealso cref="FloatComplexSVDLeastSq"/>
   [Serializable]
   public class FloatComplexSVDecompServer : ICloneable, ISerializable
   {
      #region Fields

      /// <summary>
      /// Defaults compute a thin decomposition with both U and V and no truncation.
      /// </summary>
      private bool computeLeftVectors_ = true;
      private bool computeRightVectors_ = true;
      private bool computeFull_ = false;
      /// <summary>
      /// A negative value means no truncation; GetDecomp truncates only when the tolerance is above
      /// zero.
      /// </summary>
      private float tolerance_ = -1.0F;

      #endregion

      #region Construction


      /// <summary>
      /// Constructs a singular value decomposition server with default
      /// settings.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// The default computes all vectors (<c>U</c> and <c>V</c>)
      /// for the decomposition.
      /// </para>
      /// </remarks>  
      public FloatComplexSVDecompServer()
      {
      }

      // User ISerializable deserialization constructor
      /// <summary>
      /// ISerializable deserialization constructor.                
      /// </summary>
      public FloatComplexSVDecompServer(SerializationInfo si, 
         StreamingContext ctx)
      {
         computeLeftVectors_ = si.GetBoolean( ComputeLeftVectorsName );

         computeRightVectors_ = si.GetBoolean( ComputeRightVectorsName );

         computeFull_ = si.GetBoolean( ComputeFullName );

         // The tolerance is read back with GetValue and cast, matching the untyped AddValue of a
         // float in GetObjectData.
         tolerance_ = (float)si.GetValue( ToleranceName, typeof(float) );
      }

      #endregion Construction

      #region Properties

      /// <summary>
      ///  Should the server compute left vectors?
      /// </summary>
      /// 
      /// <remarks>
      /// <para>
      /// Determines amount of computation the
      /// <see cref="GetDecomp(FloatComplexMatrix)"/> method does.
      /// Normally both left and right singular vectors are computed.
      /// Sometimes however only the left or the right singular vectors
      /// are required, and sometimes only the singular values are
      /// required.  This flag is used to specify whether or not
      /// at least one set of singular vectors (left or right) is to be
      /// computed. 
      /// </para>
      /// </remarks>
      public bool ComputeLeftVectors
      {
         get { return computeLeftVectors_; }
         set { computeLeftVectors_ = value; }
      }

      /// <summary>
      ///  Whether the server should compute right vectors.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// Determines amount of computation the
      /// <see cref="GetDecomp(FloatComplexMatrix)"/> method does.
      /// Normally both left and right singular vectors are computed.
      /// Sometimes however only the left or the right singular vectors
      /// are required, and sometimes only the singular values are
      /// required.  This flag is used to specify whether or not
      /// at least one set of singular vectors (left or right) is to be
      /// computed. 
      /// </para>
      /// </remarks>
      public bool ComputeRightVectors
      {
         get { return computeRightVectors_; }
         set { computeRightVectors_ = value; }
      }

      /// <summary>
      ///  Whether the server should compute full (<c>U</c> is square) or 
      ///  partial (<c>U</c> only contains the left singular vectors
      ///  corresponding to the column space of the original matrix)
      ///  decompositions.
      /// </summary>
      /// 
      /// <remarks>
      /// <para>
      /// For a square matrix, this option has no effect.  However when
      /// the number of rows in the matrix is greater than the number of
      /// columns it has a large effect.  When <c>U</c> is square it has
      /// as many columns as rows.  When not square the <c>U</c> 
      /// matrix has the same number of columns as the input matrix.
      /// </para>
      /// </remarks>
      public bool ComputeFull
      {
         get { return computeFull_; }
         set { computeFull_ = value; }
      }

      /// <summary>
      ///  The tolerance, a positive value used to truncate singular values
      ///  during the decomposition.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// If <see cref="Tolerance"/> is not positive, the singular values 
      /// are not truncated.  If it is positive, then all singular vectors
      /// corresponding to singular values smaller than the tolerance are
      /// set to zero in the singular value decomposition result.
      /// </para>
      /// </remarks>    
      public float Tolerance
      {
         get { return tolerance_; }
         set { tolerance_ = value; }
      }
 

      #endregion Properties

      #region Public Methods

      /// <summary>
      /// Computes the singular value decomposition of A.
      /// </summary>
      /// 
      /// <param name="A">The matrix for which to compute the decomposition.
      /// </param> 
      ///
      public FloatComplexSVDecomp GetDecomp( FloatComplexMatrix A )
      {
         // The flags are passed through as they stand; with computeFull set and no vector sets
         // requested, only the singular values are computed.
         FloatComplexSVDecomp decomp = 
            new FloatComplexSVDecomp( A, computeLeftVectors_, 
                                      computeRightVectors_, 
                                      computeFull_ );
         // The same positive test is repeated inside Truncate, so this check only avoids the call.
         if ( tolerance_ > 0.0F )
         {
            // computeFull is passed through so that a full decomposition keeps its square U and V
            // and only has its singular values zeroed, while a thin one also drops vector columns.
            decomp.Truncate( tolerance_, computeFull_ );
         }
         return decomp;
      }
      #endregion Public Methods

      #region ICloneable Members
      /// <summary>
      /// Returns a deep copy of the current instance.
      /// </summary>
      /// 
      /// <returns>
      /// A deep copy of the current instance.
      /// </returns>
      /// 
      public object Clone()
      {
         // Every field is a value type, so copying each one gives an independent server.
         FloatComplexSVDecompServer server = new FloatComplexSVDecompServer();

         server.computeLeftVectors_ = computeLeftVectors_;
         server.computeRightVectors_ = computeRightVectors_;
         server.computeFull_ = computeFull_;
         server.tolerance_ = tolerance_;

         return server;      
      }
      #endregion

      // Used for Serializable

      private const string ComputeLeftVectorsName = "ComputeLeftVectors";
      private const string ComputeRightVectorsName = "ComputeRightVectors";
      private const string ComputeFullName = "ComputeFull";
      private const string ToleranceName = "Tolerance";

      // ISerializable serialization method.
      /// <summary>
      /// ISerializable serialization method.
      /// </summary>
      public void GetObjectData(SerializationInfo si, 
       StreamingContext ctx)
      {
         si.AddValue( ComputeLeftVectorsName, computeLeftVectors_ );

         si.AddValue( ComputeRightVectorsName, computeRightVectors_ );

         si.AddValue( ComputeFullName, computeFull_ );

         si.AddValue( ToleranceName, tolerance_ );
      }    

      private static LicenseChecker license = new LicenseChecker();
   }
}
