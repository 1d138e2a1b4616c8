using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

/// <summary>
/// The factorization of a double precision symmetric positive definite matrix.
/// </summary>
[Serializable]
public class DoubleSymPDFact : ICloneable, ISerializable
{
   /// <summary>
   /// The serialization key names are a stored format. Renaming any of them breaks reading data
   /// that was written earlier.
   /// </summary>
   private const string InfoName = "Info";
   private const string OneNormName = "OneNorm";
   private const string UName = "U";

	/// <summary>
	/// This holds the Cholesky factor in the same packed layout as DoubleSymmetricMatrix, with its
	/// upper triangle stored column by column.
	/// </summary>
	DoubleSymmetricMatrix u_;
   double oneNorm_;
   /// <summary>
   /// This is the return code of the kernel factor call. A positive value marks the matrix as not
   /// positive definite.
   /// </summary>
   int info_;

	internal DoubleSymPDFact() {} // Creates an empty factorization, used by Clone.

	/// <summary> Constructs a DoubleSymPDFact from the given symmetric full rank matrix.</summary>
   /// <param name="A"> The symmetric full rank matrix to factor.</param>
	public DoubleSymPDFact( DoubleSymmetricMatrix A )
	{
		Factor( A );
	}

	/// <summary>  Constructs a DoubleSymPDFact from serialized data.</summary>
	/// <param name="si"> The object containing the data to deserialize.</param>
	/// <param name="ctx"> The source for this deserialization.</param>
	/// <remarks>
	/// <para>
	/// CLI serialization constructor for <see cref="DoubleSymPDFact"/>. Not intended
	/// for direct use.
	/// </para>
	/// </remarks>
	public DoubleSymPDFact( SerializationInfo si, StreamingContext ctx )
	{
	   u_ = (DoubleSymmetricMatrix)si.GetValue( UName, typeof(DoubleSymmetricMatrix) );
	   info_ = (int)si.GetValue( InfoName, typeof(int) );
	   oneNorm_ = (double)si.GetValue( OneNormName, typeof(double) );
	}

	internal DoubleSymmetricMatrix U
	{
		get
		{
			return u_;
		}
	}

	internal int Info
	{
		get
		{
			return info_;
		}
	}

	/// <summary> Gets the number of rows in the matrix.</summary>
   public int Rows
	{
		get
		{
			return u_.Rows;
		}
	}

	/// <summary> Gets the number of columns in the matrix.</summary>
   public int Cols
	{
		get
		{
			return u_.Cols;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the factored matrix is positive definite.
	/// </summary>
	public bool IsPositiveDefinite
	{
		get
		{
			// Only a positive code marks the factorization as unusable.
			return ( info_ <= 0 );
		}
	}

	/// <summary> Gets a value indicating whether the factorization can be used.</summary>
   public bool IsGood
	{
		get
		{
			return this.IsPositiveDefinite;
		}
	}

	/// <summary> Factors a symmetric positive definite matrix.</summary>
   /// <param name="A"> The symmetric full rank matrix to factor.</param>
	public void Factor( DoubleSymmetricMatrix A )
	{
		Factor( A, true );
	}

	/// <summary>
	/// Solves a system of linear equations.
	/// </summary>
	/// <remarks>
	/// <para>
	/// To solve Ax = b for x, where A is a symmetric full rank matrix, factored by this
	/// instance of <see cref="DoubleSymPDFact" />, and b is an arbitrary matrix.
	/// </para>
	/// </remarks>
	/// <exception cref="SingularMatrixException">
	/// If the factored matrix is not positive definite.
	/// </exception>
	/// <exception cref="MismatchedSizeException">
	/// If <c>A</c> is of size n x m and <c>b</c> is not size m x p.
	/// </exception>
	/// <param name="B"> The right side of the linear system.</param>
	/// <returns> The solution of the linear system.</returns>
   public DoubleMatrix Solve( DoubleMatrix B )
	{
		if ( !this.IsGood ) throw new SingularMatrixException( 
			"Attempted linear solve with an invalid factorization." );

		// B must have n rows, with any number of columns.
		if ( u_.Rows != B.Rows ) throw new MismatchedSizeException( 
			"Linear solve", u_.Rows, B.Rows );

		// The kernel overwrites its right-hand side with the solution, so a clone is passed to
		// keep B unchanged.
		DoubleMatrix X = (DoubleMatrix)B.Clone();

		int err = MatrixKernel.MatrixDotNetBlas.SolveSymPDFromFact( 
			u_.Rows, B.Cols, 
         u_.DataVector.DataBlock, 
			X.DataBlock, X.Rows );

		// A negative code means -err identifies the invalid argument to the kernel routine.
		if ( err < 0 )
		{
			string mesg = String.Format(
				"Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", 
				-err );

			throw new NMathException( mesg );
		}

      return X;
	}

	/// <summary>
	/// Solves a system of linear equations with a single right side.
	/// </summary>
	/// <remarks>
	/// <para>
	/// To solve Ax = b for x, where A is the matrix factored by this instance of <see cref="DoubleSymPDFact" />,
	/// and <c>b</c> is an arbitrary vector.
	/// </para>
	/// </remarks>
	/// <exception cref="SingularMatrixException">
	/// If the factored matrix is not positive definite.
	/// </exception>
	/// <exception cref="MismatchedSizeException">
	/// If <c>A</c> is of size n x m and <c>b</c> is not length n.
	/// </exception>
   /// <param name="b"> The right side of the linear system.</param>
	/// <returns> The solution of the linear system.</returns>
   public DoubleVector Solve( DoubleVector b )
	{
		// The vector is wrapped as an n x 1 matrix, and its single solution column is returned.
		DoubleMatrix B = new DoubleMatrix( b );
		DoubleMatrix X = Solve( B );
      return X.Col( 0 );
	}
  
	/// <summary>
	/// Returns the inverse of the symmetric positive definite matrix.
	/// </summary>
	/// <returns>
	///  The inverse of the symmetric positive definite matrix.
	/// </returns>
	/// <exception cref="SingularMatrixException">
	/// If the factored matrix is not positive definite or is singular.
	/// </exception>
	public DoubleSymmetricMatrix Inverse()
	{
		if ( !this.IsGood ) throw new SingularMatrixException( 
			"Attempted to invert an invalid factorization." );

		// The factor is cloned because the kernel overwrites its input with the inverse. The
		// result keeps the packed symmetric form.
		DoubleSymmetricMatrix I = (DoubleSymmetricMatrix)u_.Clone();
		
		int err = MatrixKernel.MatrixDotNetBlas.InverseFromSymPDFact( 
			I.Order, 
         I.DataVector.DataBlock );

		// A positive code means the factor has a zero diagonal entry and no inverse exists.
		if ( err > 0 )
			throw new SingularMatrixException( 
				"Attempted to invert a singular matrix." );

		if ( err < 0 )
		{
			string mesg = String.Format(
				"Ivalid parameter in call to MatrixDotNetBlas.InverseFromSymPDFact: {0}", 
				-err );

			throw new NMathException( mesg );
		}

      return I;
	}

	/// <summary>
	/// Returns the determinant of the symmetric positive definite matrix.
	/// </summary>
	/// <returns> The determinant of the symmetric positive definite matrix.</returns>
	public double Determinant()
	{
		if ( !this.IsGood ) return 0;

		double result = 1.0;
		// Since A = U'U, det(A) is the product of the squared diagonal entries of U. For example,
		// a diagonal of 1, 2 and 3 gives 1*4*9 = 36.
		for ( int i = 0; i < u_.Order; ++i )
			result *= u_[i,i] * u_[i,i];

		return result;
	}

	/// <summary>
	///  Returns the 1-norm condition number estimate of symmetric positive definite matrix.
	/// </summary>
	/// <returns>
	/// The 1-norm condition number estimate on the matrix factored by the 
	/// <see cref="DoubleSymPDFact" /> instance.
	/// </returns>
	/// <exception cref="NMathException">
	/// If an invalid parameter is passed to the underlying LAPACK routines.
	/// </exception>
	public double ConditionNumber()
	{
		// An unusable factorization yields 0 instead of throwing.
		if ( !this.IsGood ) return 0;

		// The estimate uses the one-norm saved at factor time, so it depends on Factor having been
		// called with estimateCond set.
		double condition = MatrixKernel.MatrixDotNetBlas.CondNumberFromSymPDFact( 
			u_.Order, 
         u_.DataVector.DataBlock,
			oneNorm_ );

		if ( condition < 0 )
		{
			string mesg = String.Format(
				"Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDFact: {0}", 
				-condition );

			throw new NMathException( mesg );
		}

		return condition;
	}

	/// <summary>  Writes out this factorization with serialization.</summary>
	/// <param name="si">
	/// The object to populate with data.
	/// </param>
	/// <param name="ctx">
	/// The destination for this serialization.
	/// </param>
   /// <remarks>
   /// Used for native serialization only.
   /// </remarks>
	public void GetObjectData( SerializationInfo si, StreamingContext ctx )
	{
	   si.AddValue( UName, u_ );
	   si.AddValue( InfoName, info_ );
	   si.AddValue( OneNormName, oneNorm_ );
	}

	/// <summary>  Make a deep copy of this DoubleSymPDFact.</summary>
	/// <returns>
	/// A new factorization with the same values as this one.
	/// </returns>
   public object Clone()
	{
		DoubleSymPDFact copy = new DoubleSymPDFact();

	   // The factor is cloned so the copy and this factorization can be refactored independently.
	   copy.u_ = (DoubleSymmetricMatrix)u_.Clone();
	   copy.oneNorm_ = oneNorm_;
	   copy.info_ = info_;

		return copy;
	}

   // Work function for the constructor and Factor. The one-norm used for the
   // condition number estimate is only computed when estimateCond is true.
	internal void Factor( DoubleSymmetricMatrix A, bool estimateCond )
	{
		// The norm must be taken from A before A is copied and factored.
		if ( estimateCond )
		   oneNorm_ = MatrixFunctions.OneNorm( A );
      else
         oneNorm_ = -1;

		// A is cloned so that factoring in place leaves the caller's matrix unchanged.
		u_ = (DoubleSymmetricMatrix)A.Clone();
		
		// The factor replaces the clone's packed storage in place. The return code is kept, and
		// IsGood is derived from it.
		info_ = MatrixKernel.MatrixDotNetBlas.SymPDFact( 
			u_.Order, 
         u_.DataVector.DataBlock );
	}

	#region --- License Management Code ------------------------------------------

   private static LicenseChecker license = new LicenseChecker();

   #endregion

}

} // End namespace CenterSpace.NMath.Matrix
