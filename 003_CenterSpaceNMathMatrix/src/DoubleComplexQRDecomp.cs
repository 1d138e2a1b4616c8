using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Matrix
{

  ///<summary>
  /// <para>The <c>DoubleComplexQRDecomp</c> class represents the Q-R
  /// decomposition of a <c>DoubleComplexMatrix</c> (not necessarily square).
  /// An optional argument to the constructor specifies whether or not to turn on
  /// pivoting in the decomposition. When pivoting is on, the <c>P</c> property
  /// returns the pivoting  matrix. Otherwise, it returns the identity
  /// matrix. Several methods are provided for computing
  /// products of <see cref="DoubleComplexVector">DoubleComplexVectors</see> and
  /// <see cref="DoubleComplexMatrix">DoubleComplexMatrices</see> with the
  /// <c>Q</c>, <c>R</c>, and <c>P</c> matrices.</para>
  ///
  /// <para><b>Exceptions:</b></para>
  /// <list type="table">
  ///   <listheader><b>Operation</b></listheader>
  ///   <listheader><c>Exception Type</c></listheader>
  ///   <listheader><b>Condition</b></listheader>
  ///   <item><c>Multiply by P methods</c></item>
  ///   <item><term><c>MismatchedSizeException</c></term><term>The length of
  ///         x does not match the number of columns.</term></item>
  ///   <item><c>QM and QTM methods</c></item>
  ///   <item><term><c>MismatchedSizeException</c></term><term>The number of
  ///        rows of M is not compatible with the Q matrix.</term></item>
  ///   <item><c>RInvx and RTInvx methods</c></item>
  ///   <item><term><c>MismatchedSizeException</c></term><term>The length of
  ///         x is not compatible with the R matrix</term></item>
  ///    <item><term><c>SingularMatrixException</c></term><term>The R matrix
  ///          is singular</term></item>
  ///
  /// </list>
  /// </summary>
  /// <remarks>
  ///  <para>
  ///  This Q-R decomposition differs from the more common unpivoted Q-R
  ///  decomposition in the presence of a parameter <c>k</c> (<c>0 &lt; k &lt;=
  ///  min(M,N)</c> where the matrix is of size <c>M x N</c>. <c>k</c> columns
  ///  are selected from <c>A</c> to be the columns of <c>Q1</c>. Of the
  ///  remaining columns, the column of greatest norm is added to the end of
  ///  <c>Q1</c> and then those columns are removed. In this way a
  ///  linearly independent subset of columns are found to form the columns
  ///  of <c>Q1</c>. These columns are retained as the <c>Q</c> matrix.
  ///  </para>
  /// <para>Crawley, Michael J.<br></br> <i> Statistical Computing</i><br></br>
  /// New York, NY:, John Wiley and Sons, Ltd<br></br> </para>
  ///</remarks>
  [Serializable]
  public class DoubleComplexQRDecomp : ICloneable, ISerializable
  {
    /// <summary>
    /// Keys under which the fields are stored. Renaming any of them stops streams written earlier
    /// from being read back.
    /// </summary>
    private const string PivotingName = "Pivoting";
    private const string QRDecompName = "QRDecomp";
    private const string PivotIndiciesName = "PivotIndicies";
    private const string TauName = "Tau";

    /// <summary>
    /// Holds the factored form in place. R is in the upper triangle and the Householder vectors are
    /// below the diagonal. The kernels read it column by column with leading dimension Rows.
    /// </summary>
    private DoubleComplexMatrix QR_;

    // Householder Transformations
    private DoubleComplexVector tau_;

    // Column pivots
    private int[] jpvt_;

    /// <summary>
    /// Only the parameterless constructor leaves this at its default. Every other path sets it
    /// explicitly.
    /// </summary>
    private bool pivoting_ = true;   // default is true for constructor with
    // no arguments

    // cached quantities
    private DoubleComplexMatrix Q_ = null;
    /// <summary>
    /// Q_, R_ and P_ are built lazily on first access. Factor(A) resets all three so they never
    /// describe an older matrix. Clone and deserialization leave them null, so they are rebuilt on
    /// demand.
    /// </summary>
    private DoubleComplexMatrix R_ = null;
    private DoubleComplexMatrix P_ = null;


    // For use in server
    internal DoubleComplexQRDecomp( DoubleComplexMatrix A, bool pivot,
      int[] indicies )
    {
      // tau_ holds one scalar per Householder reflection, min(Rows, Cols) of them. For example, a
      // 5 x 3 matrix gives 3.
      pivoting_ = pivot;
      tau_ = new DoubleComplexVector( ( ( A.Cols < A.Rows ) ? A.Cols : A.Rows ) );

      // Factoring overwrites its input, so the caller's matrix is cloned first.
      QR_ = (DoubleComplexMatrix) A.Clone();

      // When pivoting, the array is kept as is and the kernel writes the pivot order into it.
      // Entries set to 1 mark preferred columns. When not pivoting, jpvt_ stays null and every
      // reader checks pivoting_ first.
      if ( pivoting_ ) jpvt_ = indicies;

      Factor( pivoting_ );
    }

    /// <summary>
    /// Creates an <c>DoubleComplexQRDecomp</c> object. The object has no internal data.
    /// </summary>
    public DoubleComplexQRDecomp()
    {}

    /// <summary>
    /// Creates a <c>DoubleComplexQRDecomp</c> object from the given
    /// <c>DoubleComplexMatrix</c>
    /// </summary>
    /// <param name="A">Matrix to decompose.</param>
    public DoubleComplexQRDecomp( DoubleComplexMatrix A )
      : this( A, true, new int[A.Cols] )
    {}


    /// <summary>
    /// Create <c>DoubleComplexQRDecomp</c> from serialized object.
    /// </summary>
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    public DoubleComplexQRDecomp( SerializationInfo si, StreamingContext ctx )
    {
      // Reads back only what GetObjectData wrote. The cached Q, R and P are recomputed when first
      // used.
      QR_ = (DoubleComplexMatrix) si.GetValue( QRDecompName,
                                               typeof( DoubleComplexMatrix ) );
      pivoting_ = si.GetBoolean( PivotingName );
      jpvt_ = (int[]) si.GetValue( PivotIndiciesName, typeof( int[] ) );
      tau_ = (DoubleComplexVector) si.GetValue( TauName, typeof( DoubleComplexVector ) );
    }


    /// <summary>
    /// Number of rows in the original matrix <c>A</c>.
    /// </summary>
    public int Rows
    {
      get
      {
        return QR_.Rows;
      }
    }

    /// <summary>
    /// Number of columns in the original matrix <c>A</c>.
    /// </summary>
    public int Cols
    {
      get
      {
        return QR_.Cols;
      }
    }

    /// <summary>
    /// The <c>P</c> permutation matrix.
    /// </summary>
    public DoubleComplexMatrix P
    {
      get
      {
        if ( P_ == null )
        {
          P_ = new DoubleComplexMatrix( Cols, Cols );

          if ( pivoting_ )
          {
            // Column i of P has a 1 in row jpvt_[i]. For example, jpvt_ = {2, 0, 1} puts the 1 of
            // column 0 in row 2.
            for ( int i = 0; i < jpvt_.Length; i++ )
              P_.Col( i )[ jpvt_[ i ] ] = 1.0;
          }
          else
            P_.Diagonal().Set( Slice.All, 1.0 );
        }

        return P_;
      }
    }


    /// <summary>
    /// The <c>Q</c> orthogonal matrix of the Q-R decomposition.
    /// </summary>
    public DoubleComplexMatrix Q
    {
      get
      {
        // Q is returned in thin form with min(Rows, Cols) columns. A 5 x 3 matrix gives a 5 x 3 Q.
        int minDim = ( ( QR_.Rows < QR_.Cols ) ? QR_.Rows : QR_.Cols );

        if ( Q_ == null )
        {
          // The expansion works on a clone so that QR_ keeps the Householder vectors that QM, Rx
          // and the solves read.
          Q_ = (DoubleComplexMatrix) QR_.Clone();
          MatrixDotNetBlas.GetQFromQR( Q_.Rows, minDim, tau_.Length,
                                       Q_.DataBlock, Q_.Rows,
                                       tau_.DataBlock );

        }

        return Q_[ new Slice( 0, Q_.Rows ), new Slice( 0, minDim ) ];
      }
    }


    /// <summary>
    /// The <c>R</c> upper triangular matrix of the Q-R decomposition.
    /// </summary>
    public DoubleComplexMatrix R
    {
      get
      {
        if ( R_ == null )
        {
          int minDim;
          Slice bothDim;

          // For a tall or square matrix, R is the top Cols x Cols block. It is deepened so that
          // zeroing below the diagonal does not touch QR_. For a wide matrix, R is the full Rows x
          // Cols clone.
          if ( QR_.Rows >= QR_.Cols )
          {
            minDim = QR_.Cols;
            bothDim = new Slice( 0, QR_.Cols );

            R_ = QR_[ bothDim, bothDim ];
            R_.DeepenThisCopy();
          }
          else
          {
            minDim = QR_.Rows;

            R_ = (DoubleComplexMatrix) QR_.Clone();
          }

          Slice all = Slice.All;
          // Clears the stored Householder vectors by zeroing sub-diagonals 1 to minDim-1. For 5 x
          // 3 that is diagonals -1 and -2.
          for ( int i = 1; i < minDim; i++ )
            R_.Diagonal( -i ).Set( all, 0.0 );
        }

        return R_;
      }
    }


    /// <summary>
    /// Multiplies the pivot matrix <c>P</c> with the given vector <c>x</c>.
    /// </summary>
    /// <remarks>
    /// <c>DoubleComplexVector x</c> must be of length <c>N</c> where
    /// the original matrix that was used to construct this Q-R decomposition
    /// is of size <c>M x N</c>.
    /// </remarks>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>New <c>DoubleComplexVector px.</c></returns>
    /// <exception cref="MismatchedSizeException"> Thrown when the length of
    /// <c>x</c> does not match the number of columns in the original matrix A,
    /// that generated the Q-R decomposition.</exception>
    public DoubleComplexVector Px( DoubleComplexVector x )
    {
      // P is Cols x Cols, so x must have exactly Cols entries.
      if ( x.Length != QR_.Cols )
        throw new MismatchedSizeException( "Multiply by P in QR",
                                           QR_.Cols, QR_.Cols, x.Length );

      DoubleComplexVector result = new DoubleComplexVector( x.Length );
      if ( pivoting_ )
      {
        // This scatters x[i] to position jpvt_[i]. PTx performs the inverse gather.
        for ( int i = 0; i < result.Length; i++ )
          result[ jpvt_[ i ] ] = x[ i ];
      }
      else
        result[ Slice.All ] = x;

      return result;
    }

    /// <summary>
    /// Multiplies the transpose of the pivot matrix <c>P</c> with the given
    /// vector <c>x</c>.
    /// </summary>
    /// <remarks>
    /// <c>DoubleComplexVector x</c> must be conformant to the columns in original
    /// matrix <c>A</c> that was used to create this decomposition. The size of
    /// <c>A</c> should be <c>M x N</c>.
    /// </remarks>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>New <c>DoubleComplexVector PTx.</c></returns>
    /// <exception cref="MismatchedSizeException"> Thrown when the length of
    /// <c>x</c> does not match the number of columns in the original matrix A,
    /// that generated the Q-R decomposition.</exception>
    public DoubleComplexVector PTx( DoubleComplexVector x )
    {
      if ( x.Length != QR_.Cols )
        throw new MismatchedSizeException( "Multiply by P transpose in QR",
                                            QR_.Cols, QR_.Cols, x.Length );

      DoubleComplexVector result = new DoubleComplexVector( x.Length );
      if ( pivoting_ )
      {
        for ( int i = 0; i < result.Length; i++ )
          result[ i ] = x[ jpvt_[ i ] ];
      }
      else
        result[ Slice.All ] = x;

      return result;
    }


    /// <summary>
    /// <para>Multiplies the <c>Q</c> matrix of this QR decomposition
    /// with a given <c>DoubleComplexMatrix</c>.</para>
    /// </summary>
    /// <param name="M"><c>DoubleComplexMatrix</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexMatrix QM</c>
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the number of rows of input matrix M does not match the
    ///  the underlying Q matrix.
    /// </exception>
    /// <remarks>
    /// <c>M</c> is padded with zero rows to the number of rows of the
    /// original matrix before the multiplication.
    /// </remarks>
    public DoubleComplexMatrix QM( DoubleComplexMatrix M )
    {
      // M must have min(Rows, Cols) rows. It is zero-padded to Rows before Q is applied. For a 5 x
      // 3 factor, a 3 x 2 M gives a 5 x 2 result.
      int minDim = ( ( QR_.Cols < QR_.Rows ) ? QR_.Cols : QR_.Rows );
      if ( M.Rows != minDim )
        throw new MismatchedSizeException( "Multiply by Q of QR",
                                           QR_.Rows, minDim,
                                           M.Rows, M.Cols );

      DoubleComplexMatrix result = new DoubleComplexMatrix( QR_.Rows, M.Cols );
      Slice topRows = new Slice(0, M.Rows);

      result[topRows, Slice.All] = M;
      // Applies Q in place to the padded copy.
      QM( result, 'N' );

      return result;
    }

    /// <summary>
    /// Multiplies the transpose of the  <c>Q</c> matrix of this QR
    /// decomposition with a given <c>DoubleComplexMatrix</c>.
    /// </summary>
    /// <param name="M"><c>DoubleComplexMatrix</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexMatrix QTM</c>
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if number of rows of input matrix M does not match the
    ///  the underlying Q matrix.
    /// </exception>
    public DoubleComplexMatrix QTM( DoubleComplexMatrix M )
    {
      if ( M.Rows != QR_.Rows )
        throw new MismatchedSizeException( "Multiply by Q transpose of QR",
                                           QR_.Rows, QR_.Cols, M.Rows, M.Cols );

      // Q^H is applied to a full Rows-row copy, and only the top min(Rows, Cols) rows are kept.
      // For 5 x 3, a 5 x k M gives 3 x k.
      int minDim = ( ( QR_.Rows < QR_.Cols ) ? QR_.Rows : QR_.Cols );

      DoubleComplexMatrix result = (DoubleComplexMatrix) M.Clone();

      // 'C' selects the conjugate transpose.
      QM( result, 'C' );

      return result[ new Slice( 0, minDim ), Slice.All ];
    }


    /// <summary>
    /// <para>Multiplies a column vector by the <c>Q</c> matrix of the Q-R
    /// decomposition.</para>
    /// </summary>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexVector Qx</c>.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the length of of x is not compatible with the Q matrix
    /// </exception>
    public DoubleComplexVector Qx( DoubleComplexVector x )
    {
      // Wraps x as a one-column matrix, so the size rules of QM apply. The length of x must be
      // min(Rows, Cols).
      DoubleComplexMatrix xM = new DoubleComplexMatrix( x );
      return QM( xM ).Col( 0 );
    }

    /// <summary>
    /// Multiplies the transpose of <c>Q</c> matrix of of this Q-R
    /// decomposition by a column vector.
    /// </summary>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexVector QTx</c>.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the length of <c>x</c> does not match the number of
    ///  rows in the original matrix <c>A</c> that was used to construct this
    ///  QR decomposition.
    /// </exception>
    public DoubleComplexVector QTx( DoubleComplexVector x )
    {
      // The length of x must be Rows, as QTM requires.
      DoubleComplexMatrix xM = new DoubleComplexMatrix( x );
      return QTM( xM ).Col( 0 );
    }


    /// <summary>
    /// Multiplies the upper, "R" triangular matrix of this Q-R decomposition
    /// by a column vector.
    /// </summary>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexVector Rx</c>.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the length of x is not compatible with the R matrix
    /// </exception>
    public DoubleComplexVector Rx( DoubleComplexVector x )
    {
      // x must have Cols entries in both branches.
      if ( x.Length != Cols )
        throw new MismatchedSizeException( "R from QR times a vector.",
                                           Rows, Cols, x.Length );

      // R is square use BLAS function
      DoubleComplexVector result;
      // For a tall or square matrix, the kernel reads only the upper triangle of the leading Cols
      // x Cols block. The Householder vectors below it are ignored.
      if ( QR_.Cols <= QR_.Rows )
      {
        result = (DoubleComplexVector) x.Clone();

        char uplo = 'U';
        char trans = 'N';

        MatrixDotNetBlas.TriangularProduct( (sbyte) uplo, (sbyte) trans, QR_.Cols,
                                            QR_.DataBlock, QR_.Rows,
                                            result.DataBlock, result.Stride );

        // R is rectangular, use DoubleComplex loop
      }
      else
      {
        // For a wide matrix, row i of R is nonzero from column i to the end. Entry i is the dot
        // product of those columns with x. For 3 x 5, row 1 uses columns 1 to 4. The result has
        // Rows entries.
        result = new DoubleComplexVector( Rows );

        int start = 0;
        Range revRange = new Range( 0, 0 );

        for ( int i = 0; i < result.Length; i++ )
        {
          revRange.Set( start, Position.End, 1 );
          result[ i ] = NMathFunctions.Dot( QR_.Row( i )[ revRange ],
                                            x[ revRange ] );
          start++;
        }
      }
      return result;
    }

    /// <summary>
    /// <para>Multiplies the transpose of the (possibly rectangular) upper
    /// triangular <c>R</c> matrix of this Q-R decomposition by a column vector.
    /// </para>
    /// </summary>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexVector RTx</c>.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the length of x is not compatible with the R matrix
    /// </exception>
    public DoubleComplexVector RTx( DoubleComplexVector x )
    {
      // x must have min(Rows, Cols) entries.
      if ( x.Length != ( ( QR_.Rows < QR_.Cols ) ? QR_.Rows : QR_.Cols ) )
        throw new MismatchedSizeException( "R transpose from QR times a vector.",
                                           Rows, Cols, x.Length );


      // R is square use BLAS function
      DoubleComplexVector result;
      if ( QR_.Cols <= QR_.Rows )
      {
        result = (DoubleComplexVector) x.Clone();

        char uplo = 'U';
        char trans = 'T';

        MatrixDotNetBlas.TriangularProduct( (sbyte) uplo, (sbyte) trans, QR_.Cols,
                                            QR_.DataBlock, QR_.Rows,
                                            result.DataBlock, result.Stride );

        // R is rectangular, use DoubleComplex loop
      }
      else
      {
        // For a wide matrix, row i of the transpose is dotted with entries 0 to start. start stops
        // growing at Rows-1, so later rows use all entries. For 3 x 5, rows 0 and 1 use 1 and 2
        // entries, and rows 2 to 4 use 3.
        DoubleComplexMatrix TransQR = QR_.Transpose();

        result = new DoubleComplexVector( TransQR.Rows );

        int start = 0;
        Range endRange = new Range( 0, 0 );

        for ( int i = 0; i < result.Length; i++ )
        {
          endRange.Set( 0, start, 1 );
          result[ i ] = NMathFunctions.Dot( TransQR.Row( i )[ endRange ],
                                            x[ endRange ] );
          if ( start < TransQR.Cols - 1 )
            start++;
        }

      }

      return result;
    }


    /// <summary>
    /// Multiplies the inverse of the <c>R</c> upper triangular matrix by a
    /// column vector.
    /// </summary>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexVector RInvx</c>
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the length of <c>x</c> is not compatible with the R matrix
    /// </exception>
    /// <exception cref="SingularMatrixException">
    ///  Thrown if the R matrix is singular.
    /// </exception>
    public DoubleComplexVector RInvx( DoubleComplexVector x )
    {
      // A wide R has no square inverse, so this throws before any size check.
      if ( QR_.Rows < QR_.Cols )
        throw new SingularMatrixException( "QR Decomposition is singular." );

      return RInvx( x, 'N' );
    }

    /// <summary>
    /// Multiplies the inverse of the transpose upper triangular <c>R</c>
    /// matrix with a column vector.
    /// </summary>
    /// <param name="x"><c>DoubleComplexVector</c> to multiply by.</param>
    /// <returns>
    /// New <c>DoubleComplexVector RTInvx</c>.
    /// </returns>
    /// <exception cref="MismatchedSizeException">
    ///  Thrown if the length of <c>x</c> is not compatible with the R matrix
    /// </exception>
    /// <exception cref="SingularMatrixException">
    ///  Thrown if the R matrix is singular.
    /// </exception>
    public DoubleComplexVector RTInvx( DoubleComplexVector x )
    {
      if ( QR_.Rows < QR_.Cols )
        throw new SingularMatrixException( "QR Decomposition is singular." );

      return RInvx( x, 'T' );
    }


    /// <summary>
    /// <para>The diagonal elements of the <c>R</c> matrix.</para>
    /// </summary>
    /// <returns>
    /// New <c>DoubleComplexVector</c> containing the diagonal elements of the
    /// <c>R</c> matrix.
    /// </returns>
    public DoubleComplexVector RDiagonal()
    {
      // The diagonal of QR_ is the diagonal of R, with min(Rows, Cols) entries.
      return (DoubleComplexVector) QR_.Diagonal().Clone();
    }


    /// <summary>
    /// <para>Reuses the same <c>DoubleComplexQRDecomp</c> object, creating
    /// a new decomposition from the given
    /// <c>DoubleComplexMatrix</c>, overwriting internal data. This is more
    /// efficient than creating a new <c>DoubleComplexQRDecomp</c> each
    /// time another decomposition is required.</para>
    /// </summary>
    /// <param name="A"> <c>DoubleComplexMatrix</c> to use for the decomposition.</param>
    public void Factor( DoubleComplexMatrix A )
    {
      // Always pivots, with a fresh all-zero pivot array. Every column starts free, and preferred
      // columns set through the server are not carried over.
      pivoting_ = true;
      jpvt_ = new int[ A.Cols ];
      Q_ = null;
      R_ = null;
      P_ = null;

      tau_ = new DoubleComplexVector( ( ( A.Cols < A.Rows ) ? A.Cols : A.Rows ) );

      // Copy the matrix so don't change this one when decompose
      QR_ = (DoubleComplexMatrix) A.Clone();

      Factor( pivoting_ );
    }

    /// <summary>
    /// Creates a deep copy of this Q-R decomposition.
    /// </summary>
    /// <returns>
    /// A copy of this <see cref="DoubleComplexQRDecomp"/>.
    /// </returns>
    public object Clone()
    {
      // The cached Q, R and P are not copied. The copy rebuilds them on first use.
      DoubleComplexQRDecomp copy = new DoubleComplexQRDecomp();

      copy.pivoting_ = pivoting_;
      copy.QR_ = (DoubleComplexMatrix) QR_.Clone();
      // jpvt_ is null when the decomposition was made without pivoting.
      copy.jpvt_ = ( jpvt_ == null ) ? null : (int[]) jpvt_.Clone();
      copy.tau_ = (DoubleComplexVector) tau_.Clone();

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
      si.AddValue( PivotingName, pivoting_ );
      si.AddValue( QRDecompName, QR_, typeof( DoubleComplexMatrix ) );
      si.AddValue( PivotIndiciesName, jpvt_, typeof( int[] ) );
      si.AddValue( TauName, tau_, typeof( DoubleComplexVector ) );
    }

    #region Private methods

    /// <summary>
    /// Solves with the upper triangle of the leading Cols x Cols block of QR_. transa 'T' selects
    /// the transpose.
    /// </summary>
    private DoubleComplexVector RInvx( DoubleComplexVector x, char transa )
    {
      if ( QR_.Rows < QR_.Cols )
        throw new SingularMatrixException( "QR Decomposition is singular." );

      if ( x.Length != QR_.Cols )
        throw new MismatchedSizeException( "Multiply by R inverse",
                                           QR_.Rows, QR_.Cols, x.Length );

      char uplo = 'U';

      DoubleComplexVector result = (DoubleComplexVector) x.Clone();

      DotNetBlas.SolveTriSystem( (sbyte) uplo, (sbyte) transa, result.Length, 1, QR_.DataBlock, QR_.Rows,
                                 result.DataBlock, result.Length );


      return result;
    }

    private void QM( DoubleComplexMatrix M, char trans )
    {
      // M is overwritten in place. Its leading dimension is M.Rows, which must equal Rows for the
      // reflections to line up.
      char side = 'L'; // left multiply by Q

      MatrixDotNetBlas.MultiplyByQFromQR( (sbyte) side, (sbyte) trans, M.Rows, M.Cols, tau_.Length,
                                          QR_.DataBlock, QR_.Rows,
                                          tau_.DataBlock, M.DataBlock, M.Rows );

    }

    /// <summary>
    /// Factors QR_ in place and fills tau_. When pivoting, it also fills jpvt_, so both must
    /// already be sized to the matrix.
    /// </summary>
    internal void Factor( bool pivot )
    {
      int ret;

      // Compute the QR decomposition of A
      if ( pivot )
        ret = MatrixDotNetBlas.QRDecompWithPivoting( QR_.Rows, QR_.Cols,
                                                     QR_.DataBlock, QR_.Rows,
                                                     jpvt_, tau_.DataBlock );

      else
        ret = MatrixDotNetBlas.QRDecomp( QR_.Rows, QR_.Cols, QR_.DataBlock,
                                         QR_.Rows, tau_.DataBlock );

    }

    #endregion Private methods

    // Obtain a valid license. Throw an exception if fail to obtain a license.
    private static LicenseChecker license = new LicenseChecker();
  }
}
