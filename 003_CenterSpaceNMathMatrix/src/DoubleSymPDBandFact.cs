using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

/// <summary>
/// The factorization of a double precision symmetric positive definite banded matrix.
/// </summary>
[Serializable]
public class DoubleSymPDBandFact : ICloneable, ISerializable
{
   /// <summary>
   /// The serialization key names are a stored format. Renaming any of them breaks reading data
   /// that was written earlier.
   /// </summary>
   private const string InfoName = "Info";
   private const string OneNormName = "OneNorm";
   private const string LUFactName = "LUFact";
	private const string HalfBandwidthName = "HalfBandwidth";

   /// <summary>
   /// This holds the band factor in (HalfBandwidth+1) x n band storage. Row HalfBandwidth holds the
   /// main diagonal, and the rows above it hold the superdiagonals.
   /// </summary>
   DoubleMatrix luFact_;
	int halfBandwidth_;
   /// <summary>
   /// This is -1 when the factor was built without a condition estimate.
   /// </summary>
   double oneNorm_;
   /// <summary>
   /// This is the return code of the kernel factor call. A value of 0 or less is treated as
   /// success, and a positive value means the matrix was not positive definite.
   /// </summary>
   int info_;

   internal DoubleSymPDBandFact() {} // Creates an empty factorization, used by Clone.

	/// <summary> Constructs a DoubleSymPDBandFact from the given banded full rank matrix.</summary>
   /// <param name="A"> The banded full rank matrix to factor.</param>
  	public DoubleSymPDBandFact( DoubleSymBandMatrix A )
	{
		Factor( A );
	}

	/// <summary>  Constructs a DoubleSymPDBandFact from serialized data.</summary>
	/// <param name="si"> The object containing the data to deserialize.</param>
	/// <param name="ctx"> The source for this deserialization.</param>
	/// <remarks>
	/// <para>
	/// CLI serialization constructor for <see cref="DoubleSymPDBandFact"/>. Not intended
	/// for direct use.
	/// </para>
	/// </remarks>
	public DoubleSymPDBandFact( SerializationInfo si, StreamingContext ctx )
	{
	   luFact_ = (DoubleMatrix)si.GetValue( LUFactName, typeof(DoubleMatrix) );
		halfBandwidth_ = (int)si.GetValue( HalfBandwidthName, typeof(int) );
	   info_ = (int)si.GetValue( InfoName, typeof(int) );
	   oneNorm_ = (double)si.GetValue( OneNormName, typeof(double) );
	}

	/// <summary> Gets the number of rows in the matrix.</summary>
   public int Rows
	{
		get
		{
			// The band store has only HalfBandwidth+1 rows, so the matrix order comes from its
			// column count.
			return luFact_.Cols;
		}
	}

	/// <summary> Gets the number of columns in the matrix.</summary>
   public int Cols
	{
		get
		{
			return luFact_.Cols;
		}
	}

	/// <summary> Gets the number of lower/upper diagonals in the matrix.</summary>
   public int HalfBandwidth
	{
		get
		{
			return halfBandwidth_;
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
		
	/// <summary> Factors a banded symmetric positive definite matrix.</summary>
   /// <param name="A"> The banded full rank matrix to factor.</param>
	public void Factor( DoubleSymBandMatrix A )
	{
		Factor( A, true );
	}

	/// <summary>
	/// Solves a system of linear equations.
	/// </summary>
	/// <remarks>
	/// <para>
	/// To solve Ax = b for x, where A is a banded full rank matrix, factored by this
	/// instance of <see cref="DoubleSymPDBandFact" />, and b is an arbitrary matrix.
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
			"Attempted linear solve with invalid factorization" );

		// B must have n rows. Its column count, the number of right-hand sides, is free.
		if ( luFact_.Cols != B.Rows ) throw new MismatchedSizeException( 
			"Linear solve", luFact_.Cols, B.Rows );

		// The kernel overwrites its right-hand side with the solution, so a clone is passed to
		// keep B unchanged.
		DoubleMatrix X = (DoubleMatrix)B.Clone();

		int err = MatrixKernel.MatrixDotNetBlas.SolveFromSymPDBandFact( 
			Rows, halfBandwidth_, B.Cols, 
         luFact_.DataBlock, luFact_.Rows,
         X.DataBlock, X.Rows );

		// A negative code means -err identifies the invalid argument to the kernel routine.
		if ( err < 0 )
		{
			string mesg = String.Format(
				"Ivalid parameter in call to MatrixDotNetBlas.SolveFromSymPDBandFact: {0}", 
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
	/// To solve Ax = b for x, where A is the matrix factored by this instance of 
	///  <see cref="DoubleSymPDBandFact" />, and <c>b</c> is an arbitrary vector. 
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
	/// Returns the inverse of the banded symmetric positive definite matrix.
	/// </summary>
	/// <returns>
	///  The inverse of the matrix factored by this DoubleSymPDBandFact object.
	/// </returns>
	/// <exception cref="SingularMatrixException">
	/// If the factored matrix is not positive definite.
	/// </exception>
	public DoubleMatrix Inverse()
	{
		if ( !this.IsGood ) throw new SingularMatrixException( 
			"Attempted to invert with an invalid factorization.");

      // This builds the n x n identity. Solving against it yields the full dense inverse, not a
      // band matrix.
      DoubleMatrix I = new DoubleMatrix( this.Rows, this.Cols );
      I.Diagonal().Set( Slice.All, 1.0 );
		return this.Solve( I );
	}

	/// <summary>
	/// Returns the determinant of the banded symmetric positive definite matrix.
	/// </summary>
	/// <returns> The determinant of the symmetric positive definite matrix..</returns>
	public double Determinant()
	{
		// An unusable factorization yields 0 instead of throwing.
		if ( !this.IsGood ) return 0;

		// Row HalfBandwidth holds the diagonal of the factor U, and A = U'U. So det(A) is the
		// product of the squared diagonal entries; for example, a diagonal of 2 and 3 gives 4*9 =
		// 36.
		DoubleVector diag = luFact_.Row( halfBandwidth_ );
		double result = 1.0;
		for ( int i = 0; i < diag.Length; ++i )
			result *= diag[i] * diag[i];

		return result;
	}

	/// <summary>
	///  Returns the 1-norm condition number estimate of a band matrix factorization.
	/// </summary>
	/// <returns>
	/// The 1-norm condition number estimate on the matrix factored by the 
	/// <see cref="DoubleSymPDBandFact" /> instance.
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
		double condition = MatrixKernel.MatrixDotNetBlas.CondNumberFromSymPDBandFact( 
			Cols, halfBandwidth_, luFact_.DataBlock, luFact_.Rows, oneNorm_ );

		// A negative result is an argument-error code, not an estimate.
		if ( condition < 0 )
		{
			string mesg = String.Format(
				"Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromBandFact: {0}", 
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
	   si.AddValue( LUFactName, luFact_ );
		si.AddValue( HalfBandwidthName, halfBandwidth_ );
	   si.AddValue( InfoName, info_ );
	   si.AddValue( OneNormName, oneNorm_ );
	}

	/// <summary>  Make a deep copy of this DoubleSymPDBandFact.</summary>
	/// <returns>
	/// A new factorization with the same values as this one.
	/// </returns>
   public object Clone()
	{
		DoubleSymPDBandFact copy = new DoubleSymPDBandFact();

	   // The factor storage is cloned, so the copy and this factorization can be refactored
	   // independently.
	   copy.luFact_ = (DoubleMatrix)luFact_.Clone();
		copy.halfBandwidth_ = halfBandwidth_;
	   copy.oneNorm_ = oneNorm_;
	   copy.info_ = info_;

		return copy;
	}

   // Work function for the constructor and Factor. The one-norm used for the
   // condition number estimate is only computed when estimateCond is true.
	internal void Factor( DoubleSymBandMatrix A, bool estimateCond )
	{
		if ( A.Rows != A.Cols ) throw new MatrixNotSquareException(
			"Factor banded symmetric positive definite matrix.", A.Rows, A.Cols );

      // The norm must be taken from A before A is copied into band storage and factored.
      if ( estimateCond )
		   oneNorm_ = MatrixFunctions.OneNorm( A );
		else
			oneNorm_ = -1;
		halfBandwidth_ = A.HalfBandwidth;
		// There is one row per stored diagonal, from the outermost superdiagonal down to the main
		// diagonal, with n columns.
		luFact_ = new DoubleMatrix( A.HalfBandwidth+1, A.Cols );
		Range r = new Range( 0, 0 );

		int j;
		int k = 0;
		// The fill runs from the outermost diagonal (k = 0) to the main diagonal (k =
		// HalfBandwidth). Each diagonal is right-aligned in its row. For n = 4 and half-bandwidth
		// 1, row 0 gets the 3 superdiagonal entries in columns 1 through 3, and row 1 gets the 4
		// diagonal entries.
		for ( j = A.HalfBandwidth; j >= 0; --j )
		{
			DoubleVector diag = A.Diagonal( j );
			
			// A diagonal j places below the main one has n-j entries, so it starts at column j and
			// runs to the end.
			r.Set( A.Cols - diag.Length, Position.End, 1 );
			luFact_.Row( k )[r] = diag;
			++k;
		}

		// The factor overwrites luFact_ in place. The return code is kept, and IsGood is derived
		// from it.
		info_ = MatrixKernel.MatrixDotNetBlas.SymPDBandFact( 
			A.Rows, halfBandwidth_, 
			luFact_.DataBlock, luFact_.Rows );
	}

	#region --- License Management Code ------------------------------------------

   private static LicenseChecker license = new LicenseChecker();

   #endregion

}

} // End namespace CenterSpace.NMath.Matrix
