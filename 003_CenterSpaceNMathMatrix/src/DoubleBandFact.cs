using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using CenterSpace.NMath.Core;
using MatrixKernel = CenterSpace.NMath.MatrixKernel.MatrixDotNetBlas;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Stores LU factorization of a banded matrix.
  /// </summary>
  /// <include file='Comments.xml' path='NMath/FactComments/DoubleBandFactorizationOverview/*' />
  [Serializable]
  public class DoubleBandFact : ICloneable, ISerializable
  {
    /// <summary>
    /// Leaves every field unset. Only Clone uses it, and it fills all fields before the object is
    /// returned.
    /// </summary>
    internal DoubleBandFact()
    { }

    /// <summary>
    /// Construct factorization of given banded matrix.
    /// </summary>
    /// <param name="A">The banded matrix to factor.</param>
    public DoubleBandFact( DoubleBandMatrix A ) { Factor( A ); }

    #region Serialization

    // Name strings used for Serialization
    private const string PivotsName = "Pivots";
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string InfNormName = "InfNorm";
    /// <summary>
    /// The keys are matched by name, so the order of AddValue and GetValue calls does not matter.
    /// Renaming a key breaks reading data written under the old name.
    /// </summary>
    private const string LUFactName = "LUFact";
    private const string RowsName = "Rows";
    private const string UpperBandwidthName = "UpperBandwidth";
    private const string LowerBandwidthName = "LowerBandwidth";

    /// <summary>
    /// Construct object from serialized data.
    /// </summary>
    public DoubleBandFact( SerializationInfo si, StreamingContext ctx )
    {
      // Restores exactly the eight fields that GetObjectData writes. The LU data is not
      // recomputed, so a factorization read back this way keeps its stored singular state and
      // norms.
      luFact_ = (DoubleMatrix)si.GetValue( LUFactName, typeof( DoubleMatrix ) );
      rows_ = (int)si.GetValue( RowsName, typeof( int ) );
      ipvt_ = (int[])si.GetValue( PivotsName, typeof( int[] ) );
      lowerBandwidth_ = (int)si.GetValue( LowerBandwidthName, typeof( int ) );
      upperBandwidth_= (int)si.GetValue( UpperBandwidthName, typeof( int ) );
      info_ = (int)si.GetValue( InfoName, typeof( int ) );
      oneNorm_ = (double)si.GetValue( OneNormName, typeof( double ) );
      infNorm_ = (double)si.GetValue( InfNormName, typeof( double ) );
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the number of rows of the factored band matrix.
    /// </summary>
    ///
    /// <remarks>
    /// The number of rows of the band matrix (and hence
    /// the computed factorization) is the same as the number
    /// of columns.
    /// </remarks>
    public int Rows { get { return rows_; } }

    /// <summary>
    /// Gets the number of columns of the factored band matrix.
    /// </summary>
    ///
    /// <remarks>
    /// The number of columns of the band matrix (and hence
    /// the computed factorization) is the same as the number
    /// of rows.
    /// </remarks>
    public int Cols { get { return luFact_.Cols; } }

    /// <summary>
    /// Gets the lower bandwidth of the factored matrix.
    /// </summary>
    public int LowerBandwidth { get { return lowerBandwidth_; } }

    /// <summary>
    /// Gets the upper band width of the factored matrix.
    /// </summary>
    public int UpperBandwidth { get { return upperBandwidth_; } }

    /// <summary>
    /// Returns <see langword="true" /> if factored matrix is singular.
    /// </summary>
    public bool IsSingular { get { return (info_ > 0) ? true : false; } }

    /// <summary>
    /// Returns <see langword="false" /> if Factored matrix is singular.
    /// </summary>
    public bool IsGood { get { return !IsSingular; } }
    #endregion Properties

    #region Factorization Methods

    /// <summary>
    /// Factor the given matrix.
    /// </summary>
    /// <param name="A">The matrix to factor.</param>
    /// <exception cref="MatrixNotSquareException">
    /// </exception>
    public void Factor( DoubleBandMatrix A ){ Factor( A, true ); }

    #endregion (Factorization Methods)

    #region Solve

    /// <summary>
    /// Solve a linear system.
    /// </summary>
    /// <param name="B">The right-hand side of the linear system.</param>
    /// <returns>
    /// The solution, X, of the linear system. The solution has
    /// the same dimensions as <paramref name="B"/>.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    /// Thrown when the right hand side of the linear system does
    /// not have the correct number of rows.
    /// </exception>
    /// <exception cref="SingularMatrixException">
    /// Thrown when the factored matrix is singular.
    /// </exception>
    public DoubleMatrix Solve( DoubleMatrix B )
    {
      // Checked before the size check, so a singular factorization throws SingularMatrixException
      // even when B also has the wrong number of rows.
      if ( IsSingular )
        throw new SingularMatrixException( "Attempted linear solve with singular matrix." );
      if ( luFact_.Cols != B.Rows )
        throw new MismatchedSizeException( "Linear solve", luFact_.Cols, B.Rows );

      // The kernel overwrites the right-hand side with the solution in place, so it works on a
      // copy and the caller's B is left unchanged.
      DoubleMatrix X = (DoubleMatrix)B.Clone();
      // 'N' solves A X = B with A itself, not with its transpose.
      char trans = 'N';

      int info = MatrixKernel.MatrixDotNetBlas.SolveFromBandFact( (sbyte)trans, Rows, 
		  lowerBandwidth_, upperBandwidth_, B.Cols, 
			luFact_.DataBlock, luFact_.Rows, ipvt_, X.DataBlock, X.Rows );

      // A negative code is the position of the invalid argument, negated, so -info reports that
      // position.
      if ( info < 0 ) 
      { 
        string s = string.Format("Ivalid parameter in call to MatrixDotNetBlas.SolveFromBandFact: {0}", -info);
        throw new NMathException(s);
      }

      return X;
    }

    /// <summary>
    /// Solve a linear system for a vector.
    /// </summary>
    /// <param name="b">The right hand side of the linear system.</param>
    /// <returns>
    /// The solution, x, of the linear system. The solution has
    /// the same dimension as the right-hand-side.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    /// Thrown when the right hand side of the linear system does
    /// not have the correct number of elements.
    /// </exception>
    /// <exception cref="SingularMatrixException">
    /// Thrown when the factored matrix is singular.
    /// </exception>
    public DoubleVector Solve( DoubleVector b )
    {
      // Convert to a matrix and call Solve
      DoubleMatrix tmp = new DoubleMatrix( b );
      // The vector is wrapped as a single-column matrix, so its single column 0 holds the
      // solution.
      DoubleMatrix X = Solve( tmp );
      return X.Col(0);
    }
    #endregion (Solve)

    #region Inverse

    /// <summary>
    /// Returns the inverse of the factored matrix.
    /// </summary>
    /// <exception cref="SingularMatrixException">
    /// Thrown when the factored matrix is singular.
    /// </exception>
    public DoubleMatrix Inverse()
    {
      if ( IsSingular )
        throw new SingularMatrixException( "Attempted to invert a singular matrix." );

      // Solving against the identity gives the columns of the inverse. The result is a full dense
      // Rows x Cols matrix, even though A is banded.
      DoubleMatrix I = new DoubleMatrix( Rows, Cols );
      I.Diagonal().Set( Slice.All, 1.0 );
      return Solve( I );
    }
    #endregion (Inverse)

    #region Determinant

    /// <summary>
    /// Returns the determinant of the factored matrix.
    /// </summary>
    /// <returns>
    /// The determinant of the factored matrix.
    /// </returns>
    /// <remarks>
    /// The determinant is computed simply by multiplying the diagonal
    /// of the factored matrix.
    /// </remarks>
    /// <exception cref="MatrixNotSquareException">
    /// </exception>
    public double Determinant()
    {
      // A singular factorization reports 0 here without reading the LU data.
      if (IsSingular) { return 0.0; }

      int sign = 1;
      // Each pivot entry that differs from its own index counts as one row interchange, and each
      // interchange flips the sign of the determinant.
      for ( int i = 0; i < ipvt_.Length; i++ )
        if ( i != ipvt_[i] ) { sign = -sign; }
      // In the band storage the main diagonal of U sits in row lowerBandwidth + upperBandwidth.
      // For example, with kl = 1 and ku = 2 that is row 3 of a 5-row storage matrix.
      int mainDiagonal = lowerBandwidth_ + upperBandwidth_;

      return sign * NMathFunctions.Product( luFact_.Row(mainDiagonal) );
    }
    #endregion (Determinant)

    #region Condition

    /// <summary>
    /// Returns the condition number of the factored matrix.
    /// </summary>
    /// <returns>
    /// The condition number.
    /// </returns>
    /// <remarks>
    /// To compute the condition number, <c>ConditionNumber</c> estimates
    /// the norm of the inverse using the factorization. To obtain the
    /// condition number of the original matrix using this estimate
    /// multiply by the norm of the original matrix.
    /// <para>
    /// If the <see cref="MatrixNorm">norm</see> of the original matrix 
    /// was computed at the time of factorization, 
    /// <c>ConditionNumber</c> uses it to compute the condition number. 
    /// It's best to create the factorization 
    /// object with <see cref="DoubleBandMatrix.Factor">DoubleBandMatrix.Factor</see>( <see cref="MatrixNorm">NormType.OneNorm</see> )
    /// or <see cref="DoubleBandMatrix.Factor">DoubleBandMatrix.Factor</see>( <see cref="MatrixNorm">NormType.OneNorm</see> )
    /// so that the <see cref="MatrixNorm">norm</see> will be computed
    /// and made available to the factorization. If the <see cref="MatrixNorm">norm</see> was not computed at factor time,
    /// and the norm is requested as an argument to 
    /// <c>ConditionNumber</c>, the norm will be computed 
    /// before computing the condition number. In either case,
    /// the norm of the original matrix is only computed once.
    /// </para>
    /// </remarks>
    /// <exception cref="MatrixNotSquareException">
    /// </exception>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if <paramref name="norm"></paramref> is not <see cref="MatrixNorm">NormType.OneNorm</see> or 
    /// <see cref="MatrixNorm">NormType.InfinityNorm</see>.
    /// </exception>
    public double ConditionNumber()
    { return ConditionNumber( NormType.OneNorm ); }

    /// <summary>
    /// Returns the condition number of the factored matrix
    /// using the given matrix norm.
    /// </summary>
    /// <returns>
    /// The condition number.
    /// </returns>
    /// <remarks>
    /// To compute the condition number, <c>ConditionNumber</c> estimates
    /// the norm of the inverse using the factorization. To obtain the
    /// condition number of the original matrix using this estimate
    /// multiply by the norm of the original matrix.
    /// <para>
    /// If the <see cref="MatrixNorm">norm</see> of the original matrix 
    /// was computed at the time of factorization, 
    /// <c>ConditionNumber</c> uses it to compute the condition number. 
    /// It's best to create the factorization 
    /// object with <see cref="DoubleBandMatrix.Factor">DoubleBandMatrix.Factor</see>( <see cref="MatrixNorm">NormType.OneNorm</see> )
    /// or <see cref="DoubleBandMatrix.Factor">DoubleBandMatrix.Factor</see>( <see cref="MatrixNorm">NormType.OneNorm</see> )
    /// so that the <see cref="MatrixNorm">norm</see> will be computed
    /// and made available to the factorization. If the <see cref="MatrixNorm">norm</see> was not computed at factor time,
    /// and the norm is requested as an argument to 
    /// <c>ConditionNumber</c>, the norm will be computed 
    /// before computing the condition number. In either case,
    /// the norm of the original matrix is only computed once.
    /// </para>
    /// </remarks>
    /// <exception cref="MatrixNotSquareException">
    /// </exception>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if <paramref name="norm"></paramref> is not <see cref="MatrixNorm">NormType.OneNorm</see> or 
    /// <see cref="MatrixNorm">NormType.InfinityNorm</see>.
    /// </exception>
    public double ConditionNumber( NormType norm )
    { 
      // A singular matrix returns 0 here rather than an infinite condition number, so callers must
      // check IsSingular to tell the two cases apart.
      if (IsSingular) { return 0.0; }

      char charNorm;
      double matrixNorm;
      switch ( norm )
      {
        case NormType.OneNorm:
          // The value stored at factor time is used. It is -1 when the factorization was made with
          // estimateCond false.
          matrixNorm = oneNorm_;
          charNorm = '1';
          break;
        case NormType.InfinityNorm:
          matrixNorm = infNorm_;
          charNorm = 'I';
          break;
        default:
          throw new InvalidArgumentException( "Invalid norm type in DoubleBandFact::ConditionNumber." );
      }

      // The kernel returns an estimate of the condition number based on the given original-matrix
      // norm. A negative result signals an invalid argument, not a real estimate.
      double cond = MatrixKernel.MatrixDotNetBlas.CondNumberFromBandFact( (sbyte)charNorm, Rows, lowerBandwidth_, upperBandwidth_,
        luFact_.DataBlock, luFact_.Rows, ipvt_, matrixNorm );

      if ( cond < 0.0 ) 
      { 
        string s = string.Format("Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromBandFact: {0}", 
          -cond);
        throw new NMathException(s);
      }

      return cond;
    }
    #endregion (ConditionNumber)

    #region ISerializable Members

    /// <summary>
    /// Serialize object.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, 
    Flags= SecurityPermissionFlag.SerializationFormatter)]

    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( LUFactName, luFact_ );
      si.AddValue( RowsName, rows_ );
      si.AddValue( LowerBandwidthName, lowerBandwidth_ );
      si.AddValue( UpperBandwidthName, upperBandwidth_ );
      si.AddValue( PivotsName,	ipvt_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( InfNormName, infNorm_ );
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Deep copy this factorization object.
    /// </summary>
    /// 
    /// <remarks>
    /// <see cref="Clone">Clone</see>
    /// returns a deep copy of the factorization object as an <see cref="Object">Object</see>.
    /// </remarks>
    public object Clone()
    {
      DoubleBandFact f = new DoubleBandFact();

      f.luFact_ = (DoubleMatrix)luFact_.Clone();
      f.rows_ = rows_;
      f.upperBandwidth_ = upperBandwidth_;
      f.lowerBandwidth_ = lowerBandwidth_;

      // The pivots are copied into a new array so the clone and the original never share pivot
      // data.
      f.ipvt_ = new int[ipvt_.Length];
      Array.Copy( ipvt_, f.ipvt_, ipvt_.Length );
      f.oneNorm_ = oneNorm_;
      f.infNorm_ = infNorm_;
      f.info_ = info_;

      return f;
    }
    #endregion

    #region Implementation

    /// <summary>
    /// When estimateCond is false, both norms are stored as -1 to mark that they were not computed.
    /// </summary>
    internal void Factor( DoubleBandMatrix A, bool estimateCond )
    {
      if (A.Rows != A.Cols)
        throw new MatrixNotSquareException( "Factor banded matrix.", A.Rows, A.Cols );

      if (estimateCond)
      {
        oneNorm_ = MatrixFunctions.OneNorm(A);
        infNorm_ = MatrixFunctions.InfinityNorm(A);
      }
      else
      {
        // The value -1 marks a norm that was not computed. A real norm is never negative.
        oneNorm_ = -1.0;
        infNorm_ = -1.0;
      }
      upperBandwidth_ = A.UpperBandwidth;
      lowerBandwidth_ = A.LowerBandwidth;

      rows_ = A.Rows;
      ipvt_ = new int[A.Rows];

      // This is band storage with 2*kl + ku + 1 rows. The top kl rows start as zero and give the
      // factorization room for the fill-in that row pivoting creates above the original upper
      // band. For example, with n = 5, kl = 1 and ku = 2, the storage is 5 x 5 and row 0 is that
      // extra space.
      luFact_ = new DoubleMatrix( 2 * A.LowerBandwidth + A.UpperBandwidth + 1, A.Cols );
      Range range = new Range( 0, 0 );

      // Diagonal d of A goes into storage row kl + ku - d. Superdiagonals come first, ending at
      // the main diagonal in row kl + ku, followed by the subdiagonals.
      int i = A.LowerBandwidth;
      for ( int d = A.UpperBandwidth; d >= 1; d-- )
      {
        DoubleVector diag = A.Diagonal( d );
        // Superdiagonal d has Cols - d entries, and they are right-aligned in the storage row
        // because element A[j-d, j] belongs in column j. For example, with n = 5 and d = 2, the
        // three entries go into columns 2 to 4.
        range.Set( A.Cols - diag.Length, Position.End, 1 );
        luFact_.Row( i )[ range ] = diag;
        i += 1;
      }

      for ( int d = 0; d >= -A.LowerBandwidth; d-- )
      {
        DoubleVector diag = A.Diagonal( d );
        // Subdiagonals are left-aligned, because element A[j-d, j] of subdiagonal d (with d below
        // zero) stays in column j, starting at column 0.
        range.Set( 0, diag.Length - 1, 1 );
        luFact_.Row( i )[ range ] = diag;
        i += 1;
      }

      // The kernel factors luFact_ in place and fills ipvt_. A positive result means a zero pivot
      // was found, which IsSingular reports.
      info_ = MatrixKernel.MatrixDotNetBlas.BandedFact( A.Rows, A.Cols, lowerBandwidth_, upperBandwidth_, 
        luFact_.DataBlock, luFact_.Rows, ipvt_ );
      return;
    }
    #endregion

    #region Embedded Data
    private static LicenseChecker license = new LicenseChecker();

    private DoubleMatrix luFact_;
    private int rows_;
    private int upperBandwidth_;
    private int lowerBandwidth_;
    private double oneNorm_;
    private double infNorm_;
    private int info_;
    private int[] ipvt_;

    #endregion
  }
}
