using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
	
#region Class FloatQRDecomp

/// <summary>
/// QR matrix factorization result.
/// </summary>
/// <remarks>
/// <para>
/// For an <em>M</em>x<em>N</em> matrix <em>A</em>, <b>QR</b> 
/// decomposition produces an <em>M</em>x<em>N</em> orthogonal matrix <em>Q</em>, 
/// an <em>N</em>x<em>N</em> upper triangular matrix <em>R</em>, and an
/// <em>N</em>x<em>N</em> permutation matrix <em>P</em> so that 
/// <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup><small>T</small></sup>.  
/// The matrix <em>Q</em> is the product of <em>N</em> orthogonal 
/// transformation matrices.  The matrix <em>R</em> has non-zero values 
/// on and above its diagonal.
/// </para>
///
/// <para>
/// The <b>QR</b> decomposition with pivoting is performed by 
/// LAPACK routines.  <b>QR</b> decomposition easily 
/// solves the linear least squares problem.
/// </para>
/// </remarks>
[Serializable]
public class FloatQRDecomp : Object, ICloneable, ISerializable
{
  private const string
    PivotingName = "Pivoting",
    QRDecompName = "QRDecomp",
    PivotIndiciesName = "PivotIndicies",
    TauName = "Tau";

  /// <summary>
  /// Constructs a pivoting QR decomposition of the matrix <paramref name="A"/>.
  /// </summary>
  public FloatQRDecomp( FloatMatrix A ) : this( A, true, new int[A.Cols] )
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="FloatQRDecomp"/> class from serialized data.
  /// </summary>
  public FloatQRDecomp( SerializationInfo si, StreamingContext ctx )
  {
    QR_ = ( FloatMatrix ) si.GetValue( QRDecompName, typeof ( FloatMatrix ) );
    pivoting_ = si.GetBoolean( PivotingName );
    jpvt_ = ( int[] ) si.GetValue( PivotIndiciesName, typeof ( int[] ) );
    tau_ = ( FloatVector ) si.GetValue( TauName, typeof ( FloatVector ) );
  }

  /// <summary>
  /// Returns the number of rows of the decomposed matrix.
  /// </summary>
  public int Rows
  {
    get
    {
      return QR_.Rows;
    }
  }

  /// <summary>
  /// Returns the number of columns of the decomposed matrix.
  /// </summary>
  public int Cols
  {
    get
    {
      return QR_.Cols;
    }
  }

  /// <summary>
  /// Returns the permutation matrix <em>P</em> from the decomposition 
  /// of <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup><small>T</small></sup>.
  /// </summary>
  public FloatMatrix P
  {
    get
    {
      if ( P_ == null )
      {
        P_ = new FloatMatrix( this.Cols, this.Cols );
		    // Column i of P has a one in row jpvt_[i], so A*P holds column jpvt_[i] of A in
		    // position i.
		    if ( pivoting_ )
        {
          for (int i = 0; i < jpvt_.Length; ++i )
            P_.Col(i)[jpvt_[i]] = 1;
        }
        else
        {
          P_.Diagonal().Set( Slice.All, 1 );
        }
      }
      return P_;
    }
  }

  /// <summary>
  /// Returns the <em>M</em>x<em>N</em> orthogonal matrix <em>Q</em> from the 
  /// decomposition of <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup>
  /// <small>T</small></sup>.
  /// </summary>
  public FloatMatrix Q
  {
    get
    {
      // Q has min(Rows, Cols) meaningful columns; the rest of the cloned storage is not part of
      // the basis.
      int Q_cols = QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols;
      if ( Q_ == null )
      {
        // Q is built once from a copy so QR_ keeps the packed reflectors needed by R and the
        // multiply methods.
        Q_ = ( FloatMatrix ) QR_.Clone();

        // Q = getQFromQR( QR, tau )
        MatrixDotNetBlas.GetQFromQR( 
		      Q_.Rows, 
		      Q_cols, 
		      tau_.Length,
          Q_.DataBlock, 
		      Q_.Rows,
		      tau_.DataBlock );
      }
      // cut off trailing columns of Q which don't make up a basis.
      return Q_[new Slice( 0, Q_.Rows ), new Slice( 0, Q_cols )];
    }
  }

    /// <summary>
  /// Returns the <em>N</em>x<em>N</em> upper triangular matrix <em>R</em> from the 
  /// decomposition of <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup>
  /// <small>T</small></sup>.
  /// </summary>
  public FloatMatrix R
  {
    get
    {
      if ( R_ == null )
      {
        int number;
        // cut off trailing columns or rows of R_, depending on whether
        // # rows >= # cols
        if ( QR_.Rows >= QR_.Cols )
        {
          number = QR_.Cols;
          Slice s = new Slice( 0, QR_.Cols );
          R_ = QR_[s, s];
          // The slice shares storage with QR_; deepening keeps the zeroing below from destroying
          // the reflectors.
          R_.DeepenThisCopy();
        }
        else
        {
          number = QR_.Rows;
          R_ = (FloatMatrix) QR_.Clone();
        }

        // take only the upper triangular part of the factorization
        for ( int i = 1; i < number; ++i )
          R_.Diagonal( -i ).Set( Slice.All, 0 );
      }
      return R_;
    }
  }

  /// <summary>
  /// Multiply <em>x</em> by the permutation matrix <em>P</em> from 
  /// the decomposition <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup><small>T</small>
  /// </sup>.
  /// </summary>
  /// <returns><em>x</em> permuted by matrix <em>P</em>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must match the number of columns in the original
  /// matrix that was decomposed.
  /// </exception>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector Px( FloatVector x )
  {
    if ( x.Length != QR_.Cols )
      throw ( new MismatchedSizeException( 
        "Multiply by P in QR", QR_.Cols, QR_.Cols, x.Length ) );
    
    FloatVector px = new FloatVector( x.Length );	
    if ( pivoting_ )
    {
      // Scattering by jpvt_ is the inverse of the gather in PTx.
      for ( int i = 0; i < px.Length; ++i )
        px[jpvt_[i]] = x[i];
    }
    else
    {
      px[Slice.All] = x;
    }

    return px;
  }

  /// <summary>
  /// Multiply <em>x</em> by the permutation matrix <em>P</em><sup><small>T
  /// </small></sup> from the decomposition <em>A</em> = <em>Q</em><em>R</em>
  /// <em>P</em><sup><small>T</small></sup>.
  /// </summary>
  /// <returns><em>x</em> permuted by matrix <em>P</em><sup><small>T</small>
  /// </sup>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must match the number of columns in the original
  /// matrix that was decomposed.
  /// </exception>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector PTx( FloatVector x )
  {
    if ( x.Length != QR_.Cols )
      throw ( new MismatchedSizeException( 
        "Multiply by P transpose in QR", QR_.Cols, QR_.Cols, x.Length ) );

    FloatVector pTx = new FloatVector( x.Length );	
    if ( pivoting_ )
    {
      for ( int i = 0; i < pTx.Length; ++i )
        pTx[i] = x[jpvt_[i]];
    }
    else
    {
      pTx[Slice.All] = x;
    }

    return pTx;
  }

  /// <summary>
  /// Multiply <em>M</em> by the orthogonal matrix <em>Q</em> from the 
  /// decomposition of <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup>
  /// <small>T</small></sup>.
  /// </summary>
  /// <returns><em>M</em> multiplied by matrix <em>Q</em>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The number of rows of <em>M</em> must match the smaller dimension of the 
  /// original matrix.
  /// </exception>
  /// <param name="M">A <see cref="FloatMatrix">matrix</see>.</param>
  public FloatMatrix QM( FloatMatrix M )
  {
    int QRMinDim = QR_.Cols < QR_.Rows ? QR_.Cols : QR_.Rows;
    if ( M.Rows != QRMinDim ) 
      throw( new MismatchedSizeException( "Multiply by Q of QR", QR_.Rows, 
        QRMinDim, M.Rows, M.Cols ) );

    // Rows beyond M.Rows start at zero so Q acts as the leading columns of the full orthogonal
    // factor.
    FloatMatrix XS = new FloatMatrix( QR_.Rows, M.Cols ); // working space
    Slice s = new Slice( 0, M.Rows );
    XS[s, Slice.All] = M;
    QM( XS, 'N' ); // Transform XS
    return XS;
  }

  /// <summary>
  /// Multiply <em>M</em> by the orthogonal matrix <em>Q</em><sup><small>T</small>
  /// </sup> from the decomposition of <em>A</em> = <em>Q</em><em>R</em><em>P
  /// </em><sup><small>T</small></sup>.
  /// </summary>
  /// <returns><em>M</em> multiplied by matrix <em>Q</em><sup><small>T</small></sup>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The number of rows of <em>M</em> must match the number of rows of the 
  /// original matrix.
  /// </exception>
  /// <param name="M">A <see cref="FloatMatrix">matrix</see>.</param>
  public FloatMatrix QTM( FloatMatrix M )
  {
    if ( M.Rows != QR_.Rows ) 
      throw( new MismatchedSizeException( "Multiply by Q transpose of QR", 
        QR_.Rows, QR_.Cols, M.Rows, M.Cols ) );
    
    // cut off trailing columns of result which don't make up a basis.
    int QRMinDim = QR_.Cols < QR_.Rows ? QR_.Cols : QR_.Rows;

    FloatMatrix X = ( FloatMatrix ) M.Clone();
    QM( X, 'T' ); // Transform X
    // Only the first min(Rows, Cols) rows correspond to the retained columns of Q.
    return X[new Slice( 0, QRMinDim ), Slice.All];
  }

  /// <summary>
  /// Multiply <em>x</em> by the orthogonal matrix <em>Q</em> from the 
  /// decomposition of <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup>
  /// <small>T</small></sup>.
  /// </summary>
  /// <returns><em>x</em> multiplied by matrix <em>Q</em>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must match the smaller dimension of the 
  /// original matrix.
  /// </exception>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector Qx( FloatVector x )
  {
    FloatMatrix xM = new FloatMatrix( x );
    return ( QM( xM ).Col( 0 ) );
  }

  /// <summary>
  /// Multiply <em>x</em> by the orthogonal matrix <em>Q</em><sup><small>T</small></sup>
  /// from the decomposition of <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup>
  /// <small>T</small></sup>.
  /// </summary>
  /// <returns><em>x</em> multiplied by matrix <em>Q</em><sup><small>T</small></sup>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must match the number of rows of the 
  /// original matrix.
  /// </exception>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector QTx( FloatVector x )
  {
    FloatMatrix xM = new FloatMatrix( x );
    return ( QTM( xM ).Col( 0 ) );
  }

  /// <summary>
  /// Multiply <em>x</em> by the upper triangular matrix <em>R</em> from 
  /// the decomposition <em>A</em> = <em>Q</em><em>R</em><em>P</em><sup><small>T</small>
  /// </sup>.
  /// </summary>
  /// <returns><em>x</em> multiplied by matrix <em>R</em>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must match the number of columns of the 
  /// original matrix.
  /// </exception>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector Rx( FloatVector x )
  {
    if ( x.Length != this.Cols ) 
      throw( new MismatchedSizeException( "R from QR times a vector.", 
        this.Rows, this.Cols, x.Length ) );

    FloatVector Rx;
    // Tall or square: R is the leading Cols x Cols upper triangle, so a packed triangular product
    // in place suffices.
    if ( QR_.Cols <= QR_.Rows)
    {
      Rx = ( FloatVector ) x.Clone();
      char upper = 'U';
      char noTransa = 'N';
      MatrixDotNetBlas.TriangularProduct( ( sbyte ) upper, ( sbyte ) noTransa, QR_.Cols, 
        QR_.DataBlock, QR_.Rows, Rx.DataBlock, Rx.Stride );
    } 
    else
    {
      // each element is the dot product of the upper part of a row of R with x
      Rx = new FloatVector( this.Rows );
      int j = 0;
      Range range = new Range(0, 0);
      for ( int i = 0; i < Rx.Length; ++i )
      {
        // Row i of R is zero left of column i, so the dot product starts at column i and runs to
        // the end.
        range.Set( j, Position.End, 1 );
        Rx[i] = NMathFunctions.Dot( QR_.Row( i )[range], x[range] );
        j++;
      }
    }

    return Rx;
  }
  
  /// <summary>
  /// Multiply <em>x</em> by the transpose of the upper triangular
  /// matrix <em>R</em> from the decomposition <em>A</em> = <em>Q</em>
  /// <em>R</em><em>P</em><sup><small>T</small></sup>.
  /// </summary>
  /// <returns><em>x</em> multiplied by matrix <em>R</em><sup>
  /// <small>T</small></sup>.</returns>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must match the smaller dimension of the original matrix.
  /// </exception>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector RTx( FloatVector x ) 
  {

    int QRMinDim = QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols;
    if ( x.Length != QRMinDim ) 
      throw( new MismatchedSizeException( "R transpose from QR times a vector.", 
        this.Rows, this.Cols, x.Length ) );

    FloatVector result;
    if ( QR_.Cols <= QR_.Rows) 
    {
      result = ( FloatVector ) x.Clone();
      char upper = 'U';
      char transpose = 'T';
      MatrixDotNetBlas.TriangularProduct( ( sbyte ) upper, ( sbyte ) transpose, QR_.Cols, 
        QR_.DataBlock, QR_.Rows, result.DataBlock, result.Stride );
    }
    else 
    {
      FloatMatrix rT = QR_.Transpose();
      result = new FloatVector( rT.Rows );
      int j = 0;
      Range range = new Range(0, 0);
      for ( int i = 0; i < result.Length; ++i )
      {
        // Column i of R has entries only in rows 0..j; j stops growing at the last row of R, which
        // has Rows rows.
        range.Set( 0, j, 1);
        result[i] = NMathFunctions.Dot(rT.Row( i )[range], x[range]);
        if ( j < rT.Cols - 1 ) j++;
      }
    }
    
    return result;
  }

  /// <summary>
  /// Solve <em>Rx = b</em> for <em>x</em> by back substitution.
  /// </summary>
  /// <exception cref="SingularMatrixException">
  /// R must be non-singular.
  /// </exception>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must be N for a <em>M</em>x<em>N</em> matrix.
  /// </exception>
  /// <returns>The solution vector <em>x</em> which solves 
  /// <em>Rx = b</em>.</returns>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector RInvx( FloatVector x )
  {
    // With fewer rows than columns R is not square, so no triangular solve is attempted.
    if ( QR_.Rows < QR_.Cols )
      throw( new SingularMatrixException( "QR Decomposition is singular." ) );

    return RInvx( x, 'N' );
  }

  /// <summary>
  /// Solve <em>R<sup>T</sup>x = b</em> for <em>x</em> by forward substitution.
  /// </summary>
  /// <exception cref="SingularMatrixException">
  /// R must be non-singular.
  /// </exception>
  /// <exception cref="MismatchedSizeException">
  /// The length of the vector must be N for a <em>M</em>x<em>N</em> matrix.
  /// </exception>
  /// <returns>The solution vector <em>x</em> which solves 
  /// <em>R<sup>T</sup>x = b</em>.</returns>
  /// <param name="x">A <see cref="FloatVector">vector</see>.</param>
  public FloatVector RTInvx( FloatVector x )
  {
    if ( QR_.Rows < QR_.Cols )
      throw ( new SingularMatrixException( "QR Decomposition is singular." ) );

    return RInvx( x, 'T' );
  }

  /// <summary>
  /// Returns the diagonal of <em>R</em>.
  /// </summary>
  public FloatVector RDiagonal()
  {
    return ( FloatVector ) QR_.Diagonal().Clone();
  }

  /// <summary>
  /// Replaces the current decomposition with a factorization of <em>A</em>.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Use this method to factorize multiple matrices using the same object.
  /// </para>
  /// </remarks>
  public void Factor( FloatMatrix A )
  {
    // Factor always pivots and resets the pivot indices, regardless of how this object was built.
    pivoting_ = true;
    jpvt_ = new int[A.Cols];
    // Cached Q, R and P belong to the previous factorization and must be rebuilt on demand.
    Q_ = null;
    R_ = null;
    P_ = null;
    tau_ = new FloatVector(A.Cols < A.Rows ? A.Cols : A.Rows);
    QR_ = ( FloatMatrix ) A.Clone();
    Factor( pivoting_ );
  }

  /// <summary>
  /// Returns a deep copy of a <see cref="FloatQRDecomp">QR decomposition</see>.
  /// </summary>
  public Object Clone()
  {
    // Cached Q, R and P are not copied; the clone recomputes them when asked.
    FloatQRDecomp QRClone = new FloatQRDecomp();
    QRClone.pivoting_ = pivoting_;
    QRClone.QR_ = ( FloatMatrix ) QR_.Clone();
    QRClone.jpvt_ = ( int[] ) jpvt_.Clone();
    QRClone.tau_ = ( FloatVector ) tau_.Clone();
    return QRClone;
  }

  /// <summary>
  /// This method supports the .NET Framework infrastructure. You should not 
  /// call it directly.
  /// </summary>
  [System.Security.Permissions.SecurityPermission
    (System.Security.Permissions.SecurityAction.Demand, 
    SerializationFormatter=true)]
  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    si.AddValue( PivotingName, pivoting_ );
    si.AddValue( QRDecompName, QR_, typeof ( FloatMatrix ) );
    si.AddValue( PivotIndiciesName, jpvt_, typeof ( int[] ) );
    si.AddValue( TauName, tau_, typeof ( FloatVector ) );
  }

  //--------------------------------
  // Implementation
  //--------------------------------

#region Private data

  internal FloatQRDecomp( FloatMatrix A, bool pivot, int[] indicies )
  {
    pivoting_ = pivot;
    tau_ = new FloatVector(A.Cols < A.Rows ? A.Cols : A.Rows);
    QR_ = (FloatMatrix) A.Clone();
    // With pivoting the caller's array is used and overwritten with the resulting pivot order.
    if (pivoting_) jpvt_ = indicies;
    else jpvt_ = new int[A.Cols];
    Factor(pivoting_);
  }

  /// <summary>
  /// Constructs an empty QR decomposition.
  /// </summary>
  public FloatQRDecomp()
  {
  }

  private FloatMatrix QR_; // matrix to store the transform and decomposition in
  private FloatMatrix Q_ = null; // transformation matrix created on demand
  private FloatMatrix R_ = null; // upper triangular matrix created on demand
  private FloatMatrix P_ = null; // permuation matrix created on demand
  private FloatVector tau_; // tau stores scalar factors of the elementary transformation matrices
                  // used to create Q. necessary for the needed Q function
  private int[] jpvt_; // indicies of the columns permuted.
  private bool pivoting_ = true;

#endregion  // Private data

  private FloatVector RInvx( FloatVector x, char transa )
  {
    if ( QR_.Rows < QR_.Cols )
      throw ( new SingularMatrixException("QR Decomposition is singular.") );
    if ( x.Length != QR_.Cols )
      throw ( new MismatchedSizeException( "Multiply by R inverse", 
        QR_.Rows, QR_.Cols, x.Length ) );

    // Use the blas triangular solver to solve the system.
    char upper = 'U';

    FloatVector RInvx = (FloatVector) x.Clone();  
    
    // Only the leading Cols x Cols upper triangle of QR_ is read, using the full row count as
    // leading dimension.
    DotNetBlas.SolveTriSystem( (sbyte) upper, (sbyte) transa, RInvx.Length, 1, 
      QR_.DataBlock, QR_.Rows, RInvx.DataBlock, RInvx.Length );

    return RInvx;
  }

  private void QM(FloatMatrix M, char trans)
  {
    char left = 'L';
    // M is transformed in place, so its row count must equal the row count of QR_.
    MatrixDotNetBlas.MultiplyByQFromQR( (sbyte)left, (sbyte)trans, M.Rows, M.Cols, 
      tau_.Length, QR_.DataBlock, QR_.Rows, tau_.DataBlock, M.DataBlock, M.Rows);
  }

  internal void Factor( bool pivot )
  {
    // use lapack routines to perform QR decomposition on QR_ 
    int info;
    // The return code from the factorization routine is not checked.
    if (pivot)
      info = MatrixDotNetBlas.QRDecompWithPivoting( QR_.Rows, QR_.Cols, 
        QR_.DataBlock, QR_.Rows, jpvt_, tau_.DataBlock );
    else
      info = MatrixDotNetBlas.QRDecomp( QR_.Rows, QR_.Cols, 
        QR_.DataBlock, QR_.Rows, tau_.DataBlock );
  }

  // Ensure the DLL is valid.
  private static LicenseChecker license = new LicenseChecker();
}

#endregion  // Class FloatQRDecomp

} // namespace CenterSpace.NMath.Matrix
