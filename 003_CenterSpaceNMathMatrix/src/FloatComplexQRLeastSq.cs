/*
 * Solves complex least-squares problems through a column-pivoted QR factorization and estimates
 * the numerical rank from the diagonal of R. Factor builds the factorization and counts the rank.
 * Solve stores its answer in soln_, and ResidualVector and ResidualNormSqr read that stored
 * answer, so Solve has to run before them to give meaningful results.
 */
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Summary description for FloatComplexQRLeastSq.
  /// </summary>
  [Serializable]
  public class FloatComplexQRLeastSq : ICloneable, ISerializable
  {
    #region Constructors

    public FloatComplexQRLeastSq()
    {
      decomp_ = new FloatComplexQRDecomp();
    }

    /// <summary>
    /// A tolerance of zero means that only a diagonal entry of R that is exactly zero ends the rank
    /// count.
    /// </summary>
    public FloatComplexQRLeastSq( FloatComplexMatrix A)
    {
      Factor( A, 0.0F );
    }

    public FloatComplexQRLeastSq( FloatComplexMatrix A, float tolerance )
    {
      Factor( A, tolerance );
    }
    
    public FloatComplexQRLeastSq ( SerializationInfo si, StreamingContext ctx )
    {
      soln_ = (FloatComplexVector)si.GetValue( SolutionName, typeof(FloatComplexVector) );
      decomp_ = (FloatComplexQRDecomp)si.GetValue( QRDecompName, typeof(FloatComplexQRDecomp) );
      rank_ = si.GetInt32( RankName );
    }

    #endregion Constructors

    #region Public Properties
    
    public int Rows 
    { 
      get { return decomp_.Rows; } 
    }
    
    public int Cols 
    { 
      get { return decomp_.Cols; } 
    }
    
    public int Rank 
    { 
      get { return rank_; }
    }
    
    /// <summary>
    /// False for wide matrices and for rank below the column count. In either case, Solve either
    /// throws or divides by a tiny or zero pivot.
    /// </summary>
    public bool IsGood
    {
      get
      {
        if ( Rows < Cols || rank_ < Cols )
          return false;
        else
          return true;
      }
    }
    
    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// rank_ counts the leading diagonal entries of R whose magnitude is above the tolerance, and
    /// stops at the first one that is not. With |R| diagonal entries 5, 2 and 1e-7 and a tolerance
    /// of 1e-6, the rank is 2.
    /// </summary>
    public void Factor( FloatComplexMatrix A, float tolerance )
    {
      decomp_ = new FloatComplexQRDecomp( A );

      FloatComplexMatrix R = decomp_.R;

      int minRowCol = Rows < Cols ? Rows : Cols;

      for ( rank_ = 0; rank_ < minRowCol; rank_++ )
        if ( NMathFunctions.Abs( R[rank_,rank_] ) <= tolerance )
          return;

    }

    public void Factor( FloatComplexMatrix A )
    {
      Factor( A, 0.0F );
    }

    public FloatComplexVector Solve(FloatComplexVector b)
    {
      if ( b.Length != Rows )
        throw new MismatchedSizeException( "Solve QR Least Squares.",
                                           Rows, Cols, b.Length );

      // Solves in three steps: apply the conjugate transpose of Q to the right side, back-solve with R,
      // then undo the column permutation. RInvx throws for wide matrices.
      FloatComplexVector QTb = decomp_.QTx( b );
      soln_ = decomp_.Px( decomp_.RInvx(QTb) );

      return soln_;
    }

    /// <summary>
    /// Rebuilds A times the stored solution from the factors as Q·R·Pᵀ·x, then subtracts b.
    /// </summary>
    public FloatComplexVector ResidualVector( FloatComplexVector b )
    {
      return ( decomp_.Qx(decomp_.Rx(decomp_.PTx(soln_))) - b );
    }
    
    /// <summary>
    /// Sums |r_i|² in double before narrowing to float. A residual of (3+4i, 0) gives 25.
    /// </summary>
    public float ResidualNormSqr( FloatComplexVector b )
    {
      FloatComplexVector residual = ResidualVector( b );
      double rn2 = 0.0;
      for ( int i = 0; i < residual.Length; i++ )
        rn2 += residual[i].Real* residual[i].Real
               + residual[i].Imag * residual[i].Imag;
      return (float)rn2;
    }
    
 
    #endregion Public Methods
    
    #region ICloneable implementation
    
    /// <summary>
    /// An empty solution gets a new empty vector rather than a clone.
    /// </summary>
    public object Clone()
    {
      FloatComplexQRLeastSq result = new FloatComplexQRLeastSq();
      result.decomp_ = (FloatComplexQRDecomp)this.decomp_.Clone();
      result.rank_ = this.rank_;
      if ( soln_.Length > 0 )
        result.soln_ = (FloatComplexVector)this.soln_.Clone();
      else
        result.soln_ = new FloatComplexVector( 0 );

      return result;
    }
    
    #endregion ICloneable implementation
    
    #region ISerializable implementation
    
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( QRDecompName, decomp_, decomp_.GetType() );
      // Replaces a null solution with an empty one, so the deserializing constructor always reads
      // a vector.
      if( soln_ == null ) 
        soln_ = new FloatComplexVector(0);
      si.AddValue( SolutionName, soln_, soln_.GetType() );
      si.AddValue( RankName, rank_ );
    }

  #endregion ISerializable implementation
    
    #region Fields
    
    private const string SolutionName = "Solution";
    private const string QRDecompName = "QRDecomp";
    private const string RankName = "Rank";
    
    private FloatComplexQRDecomp decomp_;
    private int rank_;
    /// <summary>
    /// Starts empty, so that Clone and serialization work before any call to Solve.
    /// </summary>
    private FloatComplexVector soln_ = new FloatComplexVector(0);
    #endregion Fields
    private static LicenseChecker license = new LicenseChecker();
    }
}
