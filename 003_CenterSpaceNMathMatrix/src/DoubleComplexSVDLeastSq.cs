namespace CenterSpace.NMath.Matrix
{
using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Class used to solve overdetermined systems (full rank and rank deficient)
/// of linear equations using singular value decomposition.
/// </summary>
/// 
/// <seealso cref="DoubleComplexSVDecomp">
/// DoubleComplexSVDecomp
/// </seealso>
/// <seealso cref="DoubleComplexSVDecompServer">
/// DoubleComplexSVDecompServer
/// </seealso>
/// 
/// <remarks>
/// <para>
/// This class is used to solve overdetermined systems of linear equations.
/// A solution is calculated so that the sum of the squares of the residuals
/// (i.e., the L-2 norm) is minimized. The method used is based upon singular
/// value decomposition.
/// </para>
/// <para>
/// <b>Serializable:</b>
/// This class supports <see href="http://www.codeproject.com/dotnet/objectxmlserialization.asp" target="_blank">XML Serialization</see> <b>and</b> the .NET binary serialization using <see cref="System.Runtime.Serialization.ISerializable"/>.
/// </para>
/// 
/// </remarks>
/// 
[Serializable]
public class DoubleComplexSVDLeastSq : ICloneable, ISerializable
{
  private const string SolutionName = "Solution";
  private const string SVDecompName = "SVDecomp";
  private DoubleComplexSVDecomp decomp_;
  /// <summary>
  /// Starts empty so that Clone and GetObjectData have a vector to work on before Solve runs.
  /// </summary>
  private DoubleComplexVector soln_ = new DoubleComplexVector( 0 );

  /// <summary>
  /// Creates a solver.
  /// </summary>
  /// 
  public DoubleComplexSVDLeastSq()
  {
    decomp_ = new DoubleComplexSVDecomp();
  }

  /// <summary>
  /// Creates a solver, calculating the singular value decomposition of 
  /// <paramref name="A"/>.
  /// </summary>
  /// 
  /// <param name="A">the overdetermined matrix.</param>
  /// 
  /// <seealso cref="Factor(DoubleComplexMatrix)">Factor</seealso>
  /// 
  public DoubleComplexSVDLeastSq( DoubleComplexMatrix A )
  {
    // A tolerance of zero leaves every singular value as computed.
    Factor( A, 0.0 );
  }

  /// <summary>
  /// Creates a solver, calculating the singular value decomposition of 
  /// <paramref name="A"/>.
  /// </summary>
  /// 
  /// <param name="A">the overdetermined matrix.</param>
  /// <param name="tolerance">singular values less than
  /// <paramref name="tolerance"/> will be reset to zero after the singular 
  /// values are calculated.</param>
  /// 
  /// <seealso cref="Factor(DoubleComplexMatrix,double)">Factor</seealso>
  /// 
  public DoubleComplexSVDLeastSq( DoubleComplexMatrix A, double tolerance )
  {
    Factor( A, tolerance );
  }

  /// <summary>
  /// Creates a solver from serialized data.
  /// </summary>
  /// 
  /// <param name="si">a the serialization information store, which
  /// contains the object's state.</param> 
  /// <param name="ctx">the serialization streaming context.</param> 
  /// 
  public DoubleComplexSVDLeastSq(SerializationInfo si, StreamingContext ctx)
  {
    soln_ = (DoubleComplexVector)si.GetValue( SolutionName, 
      typeof(DoubleComplexVector) );
    decomp_ = (DoubleComplexSVDecomp)si.GetValue( SVDecompName, 
      typeof(DoubleComplexSVDecomp) );
  }


 /// <summary>
  /// Number of rows of the original matrix.
  /// </summary>
  public int Rows
  {
    get { return decomp_.Rows; }
  }


  public int Cols
  {
    get { return decomp_.Cols; }
  }

  /// <summary>
  /// Number of non-zero singular values of the original matrix.
  /// </summary>
  public int Rank
  {
    get { return decomp_.Rank; }
  }

  /// <summary>
  /// Does the original matrix have full rank?
  /// </summary>
  public bool IsGood
  {
    get 
    {
      // Full rank needs at least as many rows as columns and rank equal to the column count, so a
      // wide matrix is never reported as good.
      if ( Rows < Cols || Rank < Cols ) 
        return false; 
      else 
        return true;
    }
  }

  /// <summary>
  /// Did the underlying singular value decomposition fail?
  /// </summary>
  public bool Fail
  {
    get { return decomp_.Fail; }
  }

  /// <summary>
  /// Always uses reduced vectors, so that U conjugate-transposed times b has length min(rows, cols)
  /// and matches the singular values.
  /// </summary>
  public void Factor( DoubleComplexMatrix A, double tolerance )
  {
    decomp_ = new DoubleComplexSVDecomp( A );

    if ( tolerance > 0 )
      decomp_.Truncate( tolerance );
  }

  /// <summary>
  /// Calculates the singular value decomposition of <paramref name="A"/>.
  /// </summary>
  /// 
  /// <param name="A">the overdetermined matrix.</param>
  /// 
  public void Factor( DoubleComplexMatrix A )
  {
    Factor( A, 0.0 );
  }

  /// <summary>
  /// Solves the least squares problem for the right hand side b.
  /// </summary>
  /// 
  /// <param name="b">right hand side.</param>
  /// 
  /// <returns>a <see cref="DoubleComplexVector"/> containing the solution
  /// to the problem.</returns>
  /// 
  /// <exception cref="MismatchedSizeException"/>
  ///
  public DoubleComplexVector Solve( DoubleComplexVector b )
  {
    if ( b.Length != Rows )
      throw new MismatchedSizeException(
        "Solve SVD Least Squares.", Rows, Cols, b.Length );

    // The least-squares solution is x = V * (U^H b ./ s), inverting only the nonzero singular
    // values; an entry paired with a zero value (rank deficiency or truncation) stays zero.
    int rank = Rank;
    DoubleComplexVector c = NMathFunctions.ConjTransposeProduct(
      decomp_.LeftVectors, b );
    for ( int i=0; i<c.Length; i++ )
      c[i] = i < rank ? c[i] / decomp_.SingularValues[i] : 0.0;

    soln_ =  NMathFunctions.Product( decomp_.RightVectors, c );

    return soln_;
  }

  /// <summary>
  /// Calculates the residual vector.
  /// </summary>
  /// 
  /// <returns>
  /// The solution residual <b>A</b><i>x</i> - <paramref name="b"/>, where 
  /// <b>A</b> is the overdetermined matrix and <i>x</i> is the 
  /// calculated least squares solution.
  /// </returns>
  /// 
  public DoubleComplexVector ResidualVector( DoubleComplexVector b )
  {
    // Rebuilds A x as U * (s .* V^H x), using the solution from the last Solve and the values
    // that pair with the columns V keeps after truncation; before any Solve, soln_ is empty.
    DoubleComplexVector c = 
      NMathFunctions.ConjTransposeProduct(decomp_.RightVectors, soln_) 
        * (DoubleComplexVector)decomp_.SingularValues[new Slice(0, decomp_.RightVectors.Cols)];

    c = NMathFunctions.Product( decomp_.LeftVectors, c );

    return c - b;
  }

  /// <summary>
  /// The squared L-2 norm of the residual.
  /// </summary>
  /// 
  public double ResidualNormSqr( DoubleComplexVector b )
  {
    DoubleComplexVector resid = ResidualVector( b );

    double norm = 0.0;
    // Sums re^2 + im^2 over the entries; a residual of (3+4i) contributes 25.
    for ( int i=0; i<resid.Length; i++ )
      norm += resid[i].Real  * resid[i].Real + resid[i].Imag * resid[i].Imag;

    return norm;
  }

  public object Clone() 
  {
    DoubleComplexSVDLeastSq solver = new DoubleComplexSVDLeastSq();

    solver.decomp_ = (DoubleComplexSVDecomp)decomp_.Clone();
    // A zero-length solution is recreated rather than cloned.
    if ( soln_.Length > 0 )
      solver.soln_ = (DoubleComplexVector)soln_.Clone();
    else
      solver.soln_ = new DoubleComplexVector( 0 );

    return solver;
  }

  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    si.AddValue( SVDecompName, decomp_, decomp_.GetType() );
    // Guards against a missing solution, so a vector is always written and the deserializing
    // constructor can read it.
    if ( soln_ == null )
      soln_ = new DoubleComplexVector( 0 );
    si.AddValue( SolutionName, soln_, soln_.GetType() );
  }

 private static LicenseChecker license = new LicenseChecker();
}


////////////////////////////////////////////////////////////////////////////////
} // namespace
