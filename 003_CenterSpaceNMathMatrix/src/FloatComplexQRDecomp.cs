/*
 * Computes and stores a QR factorization of a single-precision complex matrix, with or without
 * column pivoting, and applies its factors Q, R and P to vectors and matrices. The constructors
 * and the public Factor copy the input into QR_, and the private Factor overwrites that copy in
 * place with the packed factors, filling tau_ and, when pivoting, jpvt_. Each property and
 * multiply method then reads QR_, tau_ and jpvt_ directly. The explicit Q, R and P matrices are
 * built on first request and cached, and the public Factor clears that cache.
 */
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Summary description for FloatComplexQRDecomp.
  /// </summary>
  [Serializable]
  public class FloatComplexQRDecomp : ICloneable, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Works on a clone so the caller's A is not overwritten by the in-place factorization. tau_
    /// gets one entry per reflector, min(Rows, Cols). When pivot is false, jpvt_ stays null and the
    /// non-pivoting factor call never reads it.
    /// </summary>
    internal FloatComplexQRDecomp( FloatComplexMatrix A, bool pivot, int[] indicies )
    {
      pivoting_ = pivot;

      tau_ = new FloatComplexVector(
        A.Cols < A.Rows ? A.Cols : A.Rows
      );

      QR_ = (FloatComplexMatrix)A.Clone();

      if ( pivoting_ ) jpvt_ = indicies;

      Factor( pivoting_ );
    }

    /// <summary>
    /// Leaves every field null. Clone fills the fields afterwards, and any other caller must call
    /// Factor(A) before using the object.
    /// </summary>
    public FloatComplexQRDecomp()
    {}

    /// <summary>
    /// Always pivots, starting from a new pivot array with one entry per column of A.
    /// </summary>
    public FloatComplexQRDecomp( FloatComplexMatrix A) :
      this(A, true, new int[A.Cols])
    {}

    /// <summary>
    /// Restores only the factorization state. The Q, R and P caches start null and are rebuilt on
    /// first access.
    /// </summary>
    public FloatComplexQRDecomp( SerializationInfo si, StreamingContext ctx )
    {
      QR_ = (FloatComplexMatrix)si.GetValue( QRDecompName, typeof(FloatComplexMatrix) );
      pivoting_ = si.GetBoolean( PivotingName );
      jpvt_ = (int[])si.GetValue( PivotIndiciesName, typeof(int[]) );
      tau_ = (FloatComplexVector)si.GetValue( TauName, typeof(FloatComplexVector) );
    }

    #endregion Constructors

    #region Public Properties
    
    public int Rows 
    { 
      get { return QR_.Rows; } 
    }
    
    public int Cols 
    { 
      get { return QR_.Cols; } 
    }

    /// <summary>
    /// Column j gets a single 1 in row jpvt_[j], so P times the unit vector e_j gives e_{jpvt_[j]}.
    /// For example, jpvt_ = {2,0,1} puts a 1 at (2,0), (0,1) and (1,2). Without pivoting, P is the
    /// Cols×Cols identity.
    /// </summary>
    public FloatComplexMatrix P 
    {
      get 
      {
        if ( P_ == null )
        {
          P_ = new FloatComplexMatrix( Cols, Cols );
          if ( pivoting_ )
          {
            // Recall, jpvt[i] is the column interchanged with column i, 
            // The pivot vector is different from the permutation matrix.
            for ( int j = 0; j < jpvt_.Length; j++ )
              P_.Col( j )[jpvt_[j]] = 1.0F;
          }
          else
          {
            P_.Diagonal().Set( Slice.All, 1.0F );
          }
        }
        return P_;
      }
    }

    /// <summary>
    /// Expands the packed reflectors of a clone of QR_ into an explicit Q, so QR_ itself is left
    /// intact. Only the first min(Rows, Cols) columns are returned. A 5×3 input gives a 5×3 Q, and
    /// a 3×5 input gives a 3×3 Q.
    /// </summary>
    public FloatComplexMatrix Q 
    {
      get
      {
        int minRowCol =  QR_.Rows < QR_.Cols? QR_.Rows : QR_.Cols;

        if ( Q_ == null )
        {
          Q_ = (FloatComplexMatrix)QR_.Clone();
          MatrixDotNetBlas.GetQFromQR( Q_.Rows, minRowCol, tau_.Length,
                                 Q_.DataBlock, Q_.Rows, tau_.DataBlock );
        }

        return Q_[new Slice(0, Q_.Rows), new Slice(0, minRowCol)];
      }
    }

    public FloatComplexMatrix R
    {
      get
      {
        if ( R_ == null )
        {
          int n;

          // For a tall or square matrix, R is the leading Cols×Cols block. Deepening turns that
          // slice into its own storage, so zeroing below the diagonal does not wipe the reflector
          // data still needed in QR_.
          if ( QR_.Rows >= QR_.Cols )
          {
            n = QR_.Cols;
            Slice rowCol = new Slice( 0, QR_.Cols );
            R_ = QR_[rowCol, rowCol];
            // Deepen the view
            R_.DeepenThisCopy();
          }
          else
          {
            n = QR_.Rows;
            R_ = (FloatComplexMatrix)QR_.Clone();
          }
    
          // Lapack places other stuff in the 'A' matrix.  We need to 
          // set the lower subdiagonal to zero
          Slice allRows = Slice.All;
          // Zeroing diagonals -1 through -(n-1) clears every entry below the main diagonal. This
          // holds both for the n×n block and for the Rows×Cols clone of a wide matrix, where n =
          // Rows.
          for( int k = 1; k < n; k++)
          {
            R_.Diagonal( -k ).Set( allRows, 0.0F );
          }          
        }
        return R_;
      }
    }
    
    #endregion Public Properties
    
    #region Public Methods
    
    /// <summary>
    /// Scatters each entry to its pivoted position, result[jpvt_[i]] = x[i]. With jpvt_ = {2,0,1}
    /// and x = (a,b,c), the result is (b,c,a), the same as P*x for the matrix returned by P.
    /// </summary>
    public FloatComplexVector Px(FloatComplexVector x)
    {
      if ( x.Length != QR_.Cols )
        throw new MismatchedSizeException( "Multiply by P in QR",
                                           QR_.Cols, QR_.Cols, x.Length );
                              
      FloatComplexVector result = new FloatComplexVector( x.Length );

      if ( pivoting_ )
      {
        for ( int i = 0; i < result.Length; i++ )
          result[jpvt_[i]] = x[i];
      }
      else
      {
        result[Slice.All] = x;
      }
      return result;
    }
      
    /// <summary>
    /// Gathers with result[i] = x[jpvt_[i]], which is the inverse of Px. With jpvt_ = {2,0,1} and x
    /// = (a,b,c), the result is (c,a,b).
    /// </summary>
    public FloatComplexVector PTx(FloatComplexVector x)
    {
      if ( x.Length != QR_.Cols )
        throw new MismatchedSizeException( "Multiply by P transpose in QR",
                                           QR_.Cols, QR_.Cols, x.Length );      
      FloatComplexVector result = new FloatComplexVector( x.Length );

      if ( pivoting_ )
      {
        for ( int i = 0; i < result.Length; i++ )
          result[i] = x[jpvt_[i]];
      }
      else
      {
        result[Slice.All] = x;
      }
      return result;
    }

    /// <summary>
    /// M must have min(Rows, Cols) rows. It is padded with zero rows up to Rows, so the full
    /// Rows×Rows Q applied in place gives the same product as the thin Q times M. The result
    /// therefore has Rows rows.
    /// </summary>
    public FloatComplexMatrix QM(FloatComplexMatrix M)
    {
      int minRowCol = QR_.Cols< QR_.Rows ? QR_.Cols : QR_.Rows;
      if ( M.Rows != minRowCol )
        throw new MismatchedSizeException( "Multiply by Q of QR",
                                           QR_.Rows, minRowCol, 
                                           M.Rows, M.Cols );
          
      // Q is (m x min(m,n))  the M.Rows must equal min(m,n) to do Q*M
      // However, lapack doesn't list what to do is M.Rows < m.  To solve
      // this problem, expand M with zero rows

      FloatComplexMatrix expandedM = new FloatComplexMatrix( QR_.Rows, M.Cols );
      Slice topRows = new Slice( 0, M.Rows );
      expandedM[topRows, Slice.All] = M;

      QM( expandedM, 'N' );
      return expandedM;
    }
    
    /// <summary>
    /// Applies the conjugate transpose ('C') of the full Q to a copy of M. It then keeps the first
    /// min(Rows, Cols) rows, matching the thin Q returned by the Q property.
    /// </summary>
    public FloatComplexMatrix QTM(FloatComplexMatrix M)
    {
      if ( M.Rows != QR_.Rows )
        throw new MismatchedSizeException( "Multiply by Q transpose of QR",
                                           QR_.Rows, QR_.Cols, 
                                           M.Rows, M.Cols );
      int minRowCol = QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols;
      FloatComplexMatrix result = (FloatComplexMatrix)M.Clone();
      QM( result, 'C' );
      return result[new Slice(0,minRowCol), Slice.All];
    }
    
    /// <summary>
    /// Wraps x as a one-column matrix so the matrix routine can be reused, then takes column 0 of
    /// the result.
    /// </summary>
    public FloatComplexVector Qx(FloatComplexVector x)
    {
      FloatComplexMatrix xM = new FloatComplexMatrix( x );
      return QM( xM ).Col(0);
    }
    
    public FloatComplexVector QTx(FloatComplexVector x)
    {
      FloatComplexMatrix xM = new FloatComplexMatrix( x );
      return QTM( xM ).Col(0);
    }

    public FloatComplexVector Rx(FloatComplexVector x)
    {
      if ( x.Length != Cols )
        throw new MismatchedSizeException( "R from QR times a vector.",
                                           Rows, Cols, x.Length );

      FloatComplexVector result;

      // In the tall or square case, the routine reads only the upper triangle of the leading
      // Cols×Cols block, with leading dimension Rows. The reflector data below the diagonal is
      // therefore ignored.
      if ( QR_.Cols <= QR_.Rows )
      {
        result = (FloatComplexVector)x.Clone();
        char UPLO = 'U';
        char trans = 'N';
        MatrixDotNetBlas.TriangularProduct( (sbyte) UPLO, (sbyte) trans, QR_.Cols,
                                      QR_.DataBlock, QR_.Rows, result.DataBlock, result.Stride );       
      }
      else
      {
        // For a wide matrix, R is Rows×Cols with no zero padding to skip. Row i is dotted with x
        // from column i to the end. For a 2×4 input, row 0 uses columns 0–3 and row 1 uses columns
        // 1–3.
        result = new FloatComplexVector( Rows );
        
        int start = 0;
        Slice r = new Range( 0,0 );
        for ( int i = 0; i < result.Length; i++ )
        {
          r.Set( start, Position.End, 1 );
          result[i] = NMathFunctions.Dot( QR_.Row(i)[r], x[r] );
          start++;
        }
      }
      return result;
    }
    
    /// <summary>
    /// x must have min(Rows, Cols) entries. In the tall branch, 'T' multiplies by the transpose of
    /// the upper triangle.
    /// </summary>
    public FloatComplexVector RTx(FloatComplexVector x)
    {
      if ( x.Length != 
           (QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols) )
        throw new MismatchedSizeException( "R transpose from QR times a vector.",
                                           Rows, Cols, x.Length );


      FloatComplexVector result;


      if ( QR_.Cols <= QR_.Rows )
      {
        result = (FloatComplexVector)x.Clone();
        char UPLO = 'U';
        char trans = 'T';
        MatrixDotNetBlas.TriangularProduct( (sbyte) UPLO, (sbyte) trans, QR_.Cols,
                                      QR_.DataBlock, QR_.Rows,
                                      result.DataBlock, result.Stride );
      }
      else
      {
        // Row i of the transpose is dotted with x over entries 0 to start, and start stops at
        // Rows-1. For a 2×4 input, rows 0 to 3 use entries 0–0, 0–1, 0–1 and 0–1.
        FloatComplexMatrix tQR = QR_.Transpose();
        result = new FloatComplexVector( tQR.Rows );
        int start = 0;
        Slice r = new Range( 0,0 );
        for ( int i = 0; i < result.Length; i++ )
        {
          r.Set( 0, start, 1 );
          result[i] = NMathFunctions.Dot( tQR.Row(i)[r], x[r] );
          
          if ( start < tQR.Cols - 1 )
          {
            start++;
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Solves R·y = x by back-substitution. A wide factorization is rejected because its R is not
    /// square.
    /// </summary>
    public FloatComplexVector RInvx(FloatComplexVector x)
    {
      if ( QR_.Rows < QR_.Cols )
        throw new SingularMatrixException( "QR Decomposition is singular." );

      return RInvx( x, 'N' );
    }
    
    public FloatComplexVector RTInvx(FloatComplexVector x)
    {
      if ( QR_.Rows < QR_.Cols )
        throw new SingularMatrixException( "QR Decomposition is singular." );

      return RInvx( x, 'T' );
    }
    
    /// <summary>
    /// Returns a copy, so the caller cannot alter QR_ through it. These entries are the diagonal of
    /// R.
    /// </summary>
    public FloatComplexVector RDiagonal()
    {
      return (FloatComplexVector)QR_.Diagonal().Clone();
    }

    /// <summary>
    /// Always pivots. It also clears the cached Q, R and P, which would otherwise still describe
    /// the previous matrix.
    /// </summary>
    public void Factor( FloatComplexMatrix A )
    {
      pivoting_ = true;

      jpvt_ = new int[A.Cols];

      Q_ = null;
      R_ = null;
      P_ = null;

      tau_ = new FloatComplexVector(
        A.Cols < A.Rows ? A.Cols : A.Rows
      );

      QR_ = (FloatComplexMatrix)A.Clone();

      Factor( pivoting_ );
    }

    #endregion Public Methods
    
    #region ICloneable implementation
    
    /// <summary>
    /// Copies only the factorization state. The copy rebuilds its Q, R and P caches on demand, and
    /// jpvt_ may be null when the factorization did not pivot.
    /// </summary>
    public object Clone()
    {
      FloatComplexQRDecomp result = new FloatComplexQRDecomp();

      result.pivoting_ = this.pivoting_;
      result.QR_ = (FloatComplexMatrix)this.QR_.Clone();
      result.jpvt_ = this.jpvt_ == null ? null : (int[])this.jpvt_.Clone();
      result.tau_ = (FloatComplexVector)this.tau_.Clone();

      return result;
    }
    
    #endregion ICloneable implementation

     #region ISerializable implementation
     
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( PivotingName, pivoting_ );
      si.AddValue( QRDecompName, QR_, typeof(FloatComplexMatrix) );
      si.AddValue( PivotIndiciesName, jpvt_, typeof(int[]) );
      si.AddValue( TauName, tau_, typeof(FloatComplexVector) );
    }
  
  #endregion ISerializable implementation
  
    #region Private Methods
    
    /// <summary>
    /// Solves with the upper triangle of QR_ for a single right-hand side, working on a clone of x.
    /// transa selects R ('N') or its transpose ('T').
    /// </summary>
    private FloatComplexVector RInvx(FloatComplexVector x, char transa)
    {
      if ( QR_.Rows < QR_.Cols )
        throw new SingularMatrixException( "QR Decomposition is singular." );

      if ( x.Length != QR_.Cols )
        throw new MismatchedSizeException( "Multiply by R inverse",
                                           QR_.Rows, QR_.Cols, x.Length );

      char UPLO = 'U';

      FloatComplexVector result = (FloatComplexVector)x.Clone();
      DotNetBlas.SolveTriSystem((sbyte) UPLO, (sbyte) transa, result.Length, 1,
                        QR_.DataBlock, QR_.Rows, result.DataBlock, result.Length);
      return result;
    }
    
    /// <summary>
    /// Applies Q from the left, using the reflectors in QR_ and tau_, in place on M. M must have
    /// Rows rows.
    /// </summary>
    private void QM(FloatComplexMatrix M, char trans)
    {
      char side = 'L';
      MatrixDotNetBlas.MultiplyByQFromQR( (sbyte) side, (sbyte) trans, M.Rows, M.Cols, 
                                    tau_.Length,
                                    QR_.DataBlock, QR_.Rows, tau_.DataBlock,
                                    M.DataBlock, M.Rows );
    }

    /// <summary>
    /// Overwrites QR_ with R in the upper triangle and the reflectors below it. The pivoted call
    /// also writes the column permutation into jpvt_, which P, Px and PTx later read.
    /// </summary>
    internal void Factor( bool pivot )
    {
      int info;
      if ( pivot )
        info = MatrixDotNetBlas.QRDecompWithPivoting( QR_.Rows, QR_.Cols,
                        QR_.DataBlock, QR_.Rows, jpvt_, tau_.DataBlock );
      else
        info = MatrixDotNetBlas.QRDecomp( QR_.Rows, QR_.Cols,
                        QR_.DataBlock, QR_.Rows, tau_.DataBlock );
    }
  
    #endregion Private Methods
    
    #region Fields
    
    private const string PivotingName = "Pivoting";
    private const string QRDecompName = "QRDecomp";
    private const string PivotIndiciesName = "PivotIndicies";
    private const string TauName = "Tau";
    
    /// <summary>
    /// Packed factorization, the same shape as the input matrix.
    /// </summary>
    private FloatComplexMatrix QR_;
    
    private FloatComplexVector tau_;
    private int[] jpvt_;
    
    private bool pivoting_ = true;
       
    /// <summary>
    /// Lazily built caches. Factor(A) resets them, and Clone and deserialization leave them null.
    /// </summary>
    private FloatComplexMatrix Q_ = null;
    private FloatComplexMatrix R_ = null;
    private FloatComplexMatrix P_ = null;
    #endregion Fields
    
    private static LicenseChecker license = new LicenseChecker();
    }
}
