using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;


namespace CenterSpace.NMath.Matrix
{

  ///<summary>
  /// Solve linear least squares problems
  ///</summary>
  /// <remarks>
  /// The needed <c>DoubleComplexQRDecomp</c> is computed with
  /// Householder reflections and column pivoting.
  /// </remarks>
  ///
  /// <list type="table">
  ///   <listheader><b>Operation</b></listheader>
  ///   <listheader><c>Exception Type</c></listheader>
  ///   <listheader><b>Condition</b></listheader>
  ///    <item><term><c>MismatchedSizeException</c></term>
  ///           <term>The length of <c>b</c> is not equal to rows in the
  ///                 <c>Solve</c> methods</term></item>
  ///
  /// </list>
  [Serializable]
  public class DoubleComplexQRLeastSq : ICloneable, ISerializable
  {
    private const string SolutionName = "Solution";
    private const string QRDecompName = "QRDecomp";
    private const string RankName = "Rank";

    private DoubleComplexQRDecomp decomp_;
    private int rank_;
    /// <summary>
    /// Length 0 until Solve runs. Clone and serialization rely on it not being null.
    /// </summary>
    private DoubleComplexVector soln_ = new DoubleComplexVector( 0 );

    /// <summary>
    /// Creates a <c>DoubleComplexQRLeastSq</c> object.
    /// </summary>
    public DoubleComplexQRLeastSq()
    { decomp_ = new DoubleComplexQRDecomp(); }

    /// <summary>
    /// Creates a <c>DoubleComplexQRLeastSq</c> object from a given
    /// <c>DoubleComplexMatrix</c>.
    /// </summary>
    /// <param name="A">
    /// The <c>DoubleComplexMatrix</c> to base the least squares matrix.
    /// </param>
    public DoubleComplexQRLeastSq( DoubleComplexMatrix A )
    { Factor( A, 0.0 ); }

    /// <summary>
    /// Creates a <c>DoubleComplexQRLeastSq</c> object from a given
    /// <c>DoubleComplexMatrix</c> and tolerance level.
    /// </summary>
    /// <param name="A">
    /// The <c>DoubleComplexMatrix</c> to base the least squares matrix.
    /// </param>
    ///
    /// <param name="tolerance">
    /// Tolerance level for determining the rank of the problem.
    /// </param>
    public DoubleComplexQRLeastSq( DoubleComplexMatrix A, double tolerance )
    { Factor( A, tolerance ); }

    /// <summary>
    /// Create <c>DoubleComplexQRLeastSq</c> from serialized object.
    /// </summary>
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    public DoubleComplexQRLeastSq( SerializationInfo si, StreamingContext ctx )
    {
      soln_ = (DoubleComplexVector) si.GetValue( SolutionName, typeof( DoubleComplexVector ) );
      decomp_ = (DoubleComplexQRDecomp) si.GetValue( QRDecompName, typeof( DoubleComplexQRDecomp ) );
      rank_ = si.GetInt32( RankName );
    }

    /// <summary>
    /// Number of rows in the input m x n matrix
    /// </summary>
    public int Rows
    {
      get
      {
        return decomp_.Rows;
      }
    }

    /// <summary>
    /// The number of columns in the input m x n matrix
    /// </summary>
    public int Cols
    {
      get
      {
        return decomp_.Cols;
      }
    }

    /// <summary>
    /// The rank of the problem
    /// </summary>
    public int Rank
    {
      get
      {
        return rank_;
      }
    }


    /// <summary>
    /// Determine whether or not the decomposition is singular.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the decomposition is not singular, <c>false</c> if
    /// it is decomposition is singular.
    /// </returns>
    public bool IsGood
    {
      get
      {
        // True only for a tall or square matrix whose rank reaches Cols.
        if ( ( Rows < Cols ) || ( rank_ < Cols ) )
          return false;
        else
          return true;
      }
    }


    /// <summary>
    ///  The input matrix and tolerance level for the least squares problem.
    /// </summary>
    /// <param name="A">
    /// Input matrix
    /// </param>
    /// <param name="tolerance">
    /// Tolerance level for determining the rank of the problem.
    /// </param>
    public void Factor( DoubleComplexMatrix A, double tolerance )
    {
      // The decomposition is always pivoted, so R's diagonal magnitudes come out in non-increasing
      // order.
      decomp_ = new DoubleComplexQRDecomp( A );

      DoubleComplexMatrix R = decomp_.R;
      int minDim = ( ( Rows < Cols ) ? Rows : Cols );
      // Rank is the count of leading diagonal entries of R whose magnitude exceeds tolerance.
      // Counting stops at the first small one. For magnitudes 5, 2 and 1e-9 with tolerance 1e-6,
      // the rank is 2. With tolerance 0, only exact zeros stop the count.
      for ( rank_ = 0; rank_ < minDim; rank_++ )
        if ( NMathFunctions.Abs( R[ rank_, rank_ ] ) <= tolerance )
          break;
    }

    /// <summary>
    ///  The input matrix for the least squares problem.
    /// </summary>
    /// <param name="A">
    /// Input matrix
    /// </param>
    public void Factor( DoubleComplexMatrix A )
    { Factor( A, 0.0 ); }


    /// <summary>
    /// The solution to the Least Squares problem,  <c>Ax = b</c> where the
    /// matrix <c>A</c> was input and <c>b</c> is the input vector.
    /// </summary>
    /// <param name="b">
    /// The input vector.
    /// </param>
    /// <returns>
    /// New <c>DoubleComplexVector </c> solution </returns>
    public DoubleComplexVector Solve( DoubleComplexVector b )
    {
      if ( b.Length != Rows )
        throw new
          MismatchedSizeException( "Solve QR Least Squares.",
                                   Rows, Cols, b.Length );

      // Computes x = P R^-1 Q^H b. RInvx throws SingularMatrixException for a wide matrix.
      DoubleComplexVector QTb = decomp_.QTx( b );
      soln_ = decomp_.Px( decomp_.RInvx( QTb ) );

      return soln_;
    }


    /// <summary>
    /// The residual vector. 
    /// </summary>
    /// <param name="b"> Input vector. </param>
    /// <returns>
    /// <c>A soln - b</c> where <c>A</c> is the matrix given with the
    /// constructor or the last time <c>Factor</c> was called and
    /// <c>soln</c> is the solution last computed with the <c>Solve</c>
    /// method.
    /// </returns>
    public DoubleComplexVector ResidualVector( DoubleComplexVector b )
    {
      // Rebuilds A·soln as Q R P^T soln from the last solution. Before any Solve, soln_ has length
      // 0 and PTx throws MismatchedSizeException.
      return decomp_.Qx( decomp_.Rx( decomp_.PTx( soln_ ) ) ) - b;
    }

    /// <summary>
    /// The sum of the  squares of the residual vector.
    /// </summary>
    /// <param name="b"> Input vector. </param>
    /// <returns>
    /// <c>|A soln - b|^2</c> where <c>A</c> is the matrix given with the
    /// constructor or the last time <c>Factor</c> was called and
    /// <c>soln</c> is the solution last computed with the <c>Solve</c>
    /// method.
    /// </returns>
    public double ResidualNormSqr( DoubleComplexVector b )
    {
      DoubleComplexVector residual = ResidualVector( b );
      double result = 0d;

      // Each term is the squared magnitude of one residual entry.
      for ( int i = 0; i < residual.Length; i++ )
        result += residual[ i ].Real * residual[ i ].Real + 
	  residual[ i ].Imag * residual[ i ].Imag;

      return result;
    }

    /// <summary>
    /// Creates a deep copy of this <c>DoubleComplexQRLeastSq</c> decomposition.
    /// </summary>
    /// <returns>
    /// A copy of this <see cref="DoubleComplexQRLeastSq"/>.
    /// </returns>
    public object Clone()
    {
      DoubleComplexQRLeastSq copy = new DoubleComplexQRLeastSq();

      copy.decomp_ = (DoubleComplexQRDecomp) decomp_.Clone();

      copy.rank_ = rank_;

      if ( soln_.Length > 0 )
        copy.soln_ = (DoubleComplexVector) soln_.Clone();
      else
        copy.soln_ = new DoubleComplexVector( 0 );

      return copy;
    }


    ///<summary>
    /// Obtain the data needed to serialize the target object.
    ///</summary>
    /// <param name="si">The store from which to get serialized data.</param>
    /// <param name="ctx">The source and destination of the serialized stream
    /// associated with the <c>SerializationInfo</c> object.</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( QRDecompName, decomp_, decomp_.GetType() );
      // Guarantees that a vector, never null, is written under SolutionName.
      if ( soln_ == null )
	    soln_ = new DoubleComplexVector( 0 );
      si.AddValue( SolutionName, soln_, soln_.GetType() );
      si.AddValue( RankName, rank_ );
    }

    // Obtain a valid license. Throw an exception if fail to obtain a license.
    private static LicenseChecker license = new LicenseChecker();

  }
}
