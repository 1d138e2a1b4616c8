using System;
using System.Text;
using System.Security.Permissions;
using System.Runtime.Serialization;


using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Represents a Hermitian band matrix.
  /// </summary>
  /// <remarks>
  /// <para>
  /// A Hermitian band matrix is a square matrix that is almost all zeros:
  /// Hermitian banded matrices have non-zero entries within a non-negative diagonal
  /// called the bandwidth. The bandwidth is the sum of the number of super-diagonals
  /// plus the number of sub-diagonals plus one: <c>Bandwidth = 2*HalfBandwidth +1</c>. 
  /// Hermitian banded matrices are more compactly stored by just storing the diagonals.
  /// Since the matrix is Hermitian, only the half-bandwith plus main diagonal needs to be
  /// stored. The matrix data is stored in a <see cref="FloatComplexVector"/> with
  /// a length of <c>Order * (halfBandwidth + 1)</c>.
  /// </para>
  /// <para>
  /// Here is an example of an 8x8 Hermitian matrix with a half-bandwidth of four.
  /// </para>
  /// 
  /// [10.54+0.95i    0.68+0.11i     0.33+0.30i     3.96+1.55i             0             0         0                 0]
  /// [ 0.68-0.11i    9.53+0.97i     0.14+0.24i     3.27+1.02i     0.47+0.00i             0         0                 0]
  /// [ 0.33-0.30i    0.14-0.24i    10.08+1.25i     2.83+1.10i     0.50+0.74i     0.20+1.11i        0                 0]
  /// [ 3.96-1.55i    3.27-1.02i     2.83-1.10i     8.60+1.53i     0.10+0.00i     0.35+0.72i   0.73+0.71i             0]
  /// [       0.00w   0.47-0.00i     0.50-0.74i     0.10-0.00i     8.79+1.66i     0.43+0.15i   0.97+0.05i        0.15+0.59i]
  /// [       0.00w         0.00w    0.20-1.11i     0.35-0.72i     0.43-0.15i     9.60+1.65i   0.11+0.44i        0.27+0.48i]
  /// [       0.00w         0.00w          0.00w    0.73-0.71i     0.97-0.05i     0.11-0.44i   7.96+1.96i        0.06+0.02i]
  /// [       0.00w         0.00w          0.00w          0.00w    0.15-0.59i     0.27-0.48i   0.06-0.02i        9.63+1.47i]
  /// 
  /// </remarks>
  [Serializable()]
  public class FloatHermitianBandMatrix : ICloneable, ISerializable
  {
    //
    // Private fields.
    //
    private const String HalfBandwidthName = "HalfBandwidth";
    private const String OrderName         = "Order";
    private const String DataVectorName    = "DataVector";

    private Int32 halfBandwidth_;
    private Int32 order_;
    private FloatComplexVector dataVector_;

    #region Constructors

    /// <summary>
    /// Creates a Hermitian banded matrix of the given order and half-bandwidth.
    /// </summary>
    /// <param name="order">Order of the matrix.</param>
    /// <param name="halfBandwidth">Half-bandwidth of the matrix.</param>
    public FloatHermitianBandMatrix( int order, int halfBandwidth )
    {
      // The order must hold the full band: with half-bandwidth 4 the order must be at least 9, so
      // an 8x8 matrix with half-bandwidth 4 is rejected here.
      if ( order < 2*halfBandwidth+1 )
      {
        String msg = String.Format("FloatHermitianBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.", order, 2*halfBandwidth+1);
        throw new InvalidArgumentException(msg);
      }

      // halfBandwidth_ represents the number of diagonals 
      // below and above the main diagonal.
      halfBandwidth_ = halfBandwidth;
      order_ = order;

      // Storage holds the main diagonal plus halfBandwidth super-diagonals, one slot of
      // halfBandwidth+1 per column; order 9 with half-bandwidth 2 needs 27 elements.
      dataVector_ = new FloatComplexVector( order_*(halfBandwidth_+1) );
    }

    /// <summary>
    /// Constructor to create a banded matrix view from an existing vector.
    /// </summary>
    /// <remarks>
    /// Used to create shallow copies.
    /// </remarks>
    /// <param name="data">A <see cref="FloatComplexVector"/> object.</param>
    /// <param name="order">The order of the matrix.</param>
    /// <param name="halfBandwidth">Half of the bandwidth.</param>
    public FloatHermitianBandMatrix( FloatComplexVector data, int order, int halfBandwidth )
    {
      if ( order < 2*halfBandwidth+1 )
      {
        String msg = String.Format("FloatHermitianBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.", order, 2*halfBandwidth+1);
        throw new InvalidArgumentException( msg );
      }

      // The vector may be longer than needed; only the first order*(halfBandwidth+1) elements are
      // addressed, and the extra ones are left alone.
      if ( data.Length < order*(halfBandwidth+1) )
        throw new
          InvalidArgumentException( "FloatHermitianBandMatrix constructor: data vector has too few elements." );

      // halfBand represents the number of diagonals 
      // below and above the main diagonal.
      halfBandwidth_ = halfBandwidth;
      order_ = order;

      // The vector is kept by reference, not copied, so later writes through either this matrix or
      // the caller's vector are seen by both.
      dataVector_ = data;
    }

    /// <summary>
    /// Constructor to create a banded matrix view from a full matrix.
    /// </summary>
    /// <remarks>
    /// This constructor will convert a general matrix to a Hermitian banded
    /// matrix. Elements in the upper triangular part of the Hermitian banded
    /// matrix are taken from the general matrix and placed in the Hermitian
    /// banded matrix. Entries outside the bandwidth will be ignored. The
    /// lower part of the Hermitian banded matrix is set to contain the conjugates
    /// of the upper triangular part. If the specified bandwidth is larger than 
    /// the matrix, the largest possible bandwidth is used.
    /// </remarks>
    /// <param name="A">A general matrix.</param>
    /// <param name="halfBandwidth">A positive integer specifying the desired half-bandwidth.</param>
    /// <exception cref="MatrixNotSquareException">Thrown if A is not square.</exception>
    public FloatHermitianBandMatrix( FloatComplexMatrix A, int halfBandwidth )
    {
      if ( A.Rows != A.Cols )
        throw new
          MatrixNotSquareException( "FloatHermitianBandMatrix constructor: input matrix is not square.", A.Rows, A.Cols );

      // A is only checked for squareness and band size; its lower triangle is never read, so an A
      // that is not Hermitian still yields a Hermitian result built from its upper part.
      if ( A.Rows < 2*halfBandwidth+1 )
      {
        String msg = String.Format("FloatHermitianBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.", A.Rows, 2*halfBandwidth+1);
        throw new InvalidArgumentException( msg );
      }

      order_ = A.Rows;
      halfBandwidth_ = halfBandwidth;
      dataVector_ = new FloatComplexVector( (halfBandwidth_+1)*order_ );
      // Diagonal i of A is the i-th super-diagonal, which has order-i elements and fills the
      // strided slice for that diagonal.
      for (Int32 i = 0; i <= halfBandwidth_; i++)
      {
        Slice slice = DiagonalSlice(i);
        dataVector_[slice] = A.Diagonal(i);
      }
    }

    /// <summary>
    /// Constructor to create a banded matrix view from a tridiagonal matrix.
    /// </summary>
    /// <remarks>
    /// This constructor will convert a triangular matrix to a Hermitian banded matrix.
    /// Element in the super diagonal are placed in the upper triangular part of the 
    /// Hermitian banded matrix, and elements in the sub diagonal are placed in the
    /// lower triangular part of the matrix. The bandwidth of the returned Hermitian
    /// banded matrix is always 3.
    /// </remarks>
    /// <param name="A">A tridiagonal matrix.</param>
    /// <exception cref="MatrixNotSquareException">Thrown if A is not square.</exception>
    public FloatHermitianBandMatrix( FloatComplexTriDiagMatrix A )
    {
      if ( A.Rows != A.Cols )
        throw new
          MatrixNotSquareException( "FloatHermitianBandMatrix constructor: input matrix is not square.", A.Rows, A.Cols );

      order_ = A.Rows;
      // The half-bandwidth is fixed at 1 with no order check, so a tridiagonal matrix of order 1
      // or 2 is accepted even though the other constructors would reject it.
      halfBandwidth_ = 1;
      dataVector_ = new FloatComplexVector( (halfBandwidth_+1)*order_ );

      dataVector_[DiagonalSlice(0)] = A.Diagonal(0);
      // Only the super-diagonal is copied; the sub-diagonal of A is never read and is recovered as
      // conjugates on access.
      dataVector_[DiagonalSlice(1)] = A.Diagonal(1);
    }

    /// <summary>
    /// Constructor to create a banded matrix view from a banded matrix.
    /// </summary>
    /// <remarks>
    /// This constructor will convert a complex banded matrix to a Hermitian banded matrix.
    /// Element in the upper diagonals are placed in the upper triangular part of the 
    /// Hermitian banded matrix, and lower diagonal elements are ignored.
    /// </remarks>
    /// <param name="A">A banded matrix.</param>
    /// <exception cref="MatrixNotSquareException">Thrown if A is not square.</exception>
    public FloatHermitianBandMatrix( FloatComplexBandMatrix A )
    {
      if ( A.Rows != A.Cols )
        throw new
          MatrixNotSquareException( "FloatHermitianBandMatrix constructor: input matrix is not square.", A.Rows, A.Cols );

      order_ = A.Rows;
      // The half-bandwidth comes from the upper bandwidth alone and the order is not checked
      // against it, so the order may be smaller than 2*halfBandwidth+1 here.
      halfBandwidth_ = A.UpperBandwidth;
      dataVector_ = new FloatComplexVector( (halfBandwidth_+1)*order_ );
      for (Int32 i = 0; i <= halfBandwidth_; i++)
      {
        Slice slice = DiagonalSlice(i);
        dataVector_[slice] = A.Diagonal(i);
      }
    }

    /// <summary>
    /// Creates a Hermitian banded matrix from a .NET serialization stream.
    /// </summary>
    public FloatHermitianBandMatrix( SerializationInfo si, StreamingContext ctx )
    {
      // Fields are read by the same names that GetObjectData writes, and the vector reads its own
      // entries from the same info.
      halfBandwidth_ = (Int32) si.GetValue( HalfBandwidthName, typeof(Int32) );
      order_ = (Int32) si.GetValue( OrderName, typeof(Int32) );

      dataVector_ = new FloatComplexVector( si, ctx );
    }

    #endregion

    #region Indexers, Properties

    /// <summary>
    /// Number of rows.
    /// </summary>
    public Int32 Rows 
    {
      get { return order_; }
    }

    /// <summary>
    /// Number of columns.
    /// </summary>
    public Int32 Cols 
    {
      get { return order_; }
    }

    /// <summary>
    /// Order of the matrix.
    /// </summary>
    public Int32 Order 
    {
      get { return order_; }
    }

    /// <summary>
    /// Half-bandwidth of the matrix.
    /// </summary>
    public Int32 HalfBandwidth
    {
      get { return halfBandwidth_; }
    }

    /// <summary>
    /// Total bandwidth of the matrix.
    /// </summary>
    public Int32 Bandwidth
    {
      get { return 2*halfBandwidth_+1; }
    }

    /// <summary>
    /// The underlying matrix data stored as
    /// one-dimensional vector.
    /// </summary>
    public FloatComplexVector DataVector
    {
      get { return dataVector_; }
    }

    /// <summary>
    /// Element accessor for the matrix.
    /// </summary>
    /// <exception cref="IndexOutOfRangeException">Thrown if
    /// <c>row >= Rows</c> or <c>col >= Cols</c>.
    /// </exception>
    public FloatComplex this[Int32 row, Int32 col]
    {
      get
      {
        // Negative indices are not rejected here; they reach the band test and the data vector
        // unchecked.
        if ( row >= order_ || col >= order_ )
        {
          String msg = String.Format( "({0},{1}) is out of bounds.", row, col );
          throw new IndexOutOfRangeException( msg );
        }

        // Entries outside the band are zero and are not stored.
        if ( col-row > halfBandwidth_ || row-col > halfBandwidth_ )
          return new FloatComplex(0,0);

        FloatComplex val = dataVector_[DataIndex(row, col)];
        // Only the upper triangle is stored, so a lower entry (r,c) reads stored (c,r) and returns
        // its conjugate.
        if ( row <= col )
          return val;
        else
          return NMathFunctions.Conj(val);
      }
      set
      {
        if ( row >= order_ || col >= order_ )
        {
          String msg = String.Format( "({0},{1}) is out of bounds.", row, col );
          throw new IndexOutOfRangeException( msg );
        }
        if ( col-row > halfBandwidth_ || row-col > halfBandwidth_ )
        {
          // Writing zero outside the band is allowed as a no-op, so loops over the whole matrix
          // can assign freely; any other value throws.
          if ( value != new FloatComplex(0,0) )
          {
            String msg = String.Format("({0},{1}) is outside the bandwidth of the matrix.", row, col);
            throw new NonModifiableElementException(msg);
          }
        }
        else if ( row <= col )
          dataVector_[DataIndex(row, col)] = value;
        else
          dataVector_[DataIndex(row, col)] = NMathFunctions.Conj(value);
      }
    }

    #endregion

    #region Copying Methods

    /// <summary>
    /// Implements <see cref="ICloneable"/>.
    /// </summary>
    public Object Clone()
    {
      // The data is cloned first and then wrapped, so the clone shares no storage with this
      // matrix.
      return new FloatHermitianBandMatrix( (FloatComplexVector) dataVector_.Clone(), order_, halfBandwidth_ );
    }

    /// <summary>
    /// Returns a shallow copy of the matrix: the DataVector is not copied.
    /// </summary>
    public FloatHermitianBandMatrix ShallowCopy()
    {
      // The same vector is passed in, so changes in either matrix show in the other.
      return new FloatHermitianBandMatrix( dataVector_, order_, halfBandwidth_ );
    }

    /// <summary>
    /// Ensures that the matrix has a distinct DataVector, that is does not share data.
    /// </summary>
    public void DeepenThisCopy()
    {
      // Replacing the vector breaks sharing with any shallow copy; those copies keep the old data.
      dataVector_ = (FloatComplexVector) dataVector_.Clone();
    }

    /// <summary>
    /// Return leadin diagonal submatrix.
    /// </summary>
    /// <exception cref="IndexOutOfRangeException">Thrown if <c>k</c> is
    /// greater than the size of the matrix, or negative.</exception>
    public FloatHermitianBandMatrix LeadingSubmatrix( Int32 k )
    {
      // The first k columns occupy the first k*(halfBandwidth+1) slots because storage is column
      // by column, so the leading k x k block is a view sharing data with this matrix. k must
      // still be at least 2*halfBandwidth+1 or the constructor throws.
      FloatComplexVector dataSubset = dataVector_[new Slice(0, k*(halfBandwidth_ + 1))];
      return new FloatHermitianBandMatrix(dataSubset, k, halfBandwidth_);
    }    

    #endregion

    #region String Conversion

    /// <summary>
    /// Creates string representation of matrix.
    /// </summary>
    public override String ToString()
    {
      return FormatMatrix( false, null );
    }

    /// <summary>
    /// Creates formatted string representation of matrix.
    /// </summary>
    /// <param name="formatString">Prescribes formatting.</param>
    public String ToString( String formatString )
    {
      return FormatMatrix( true, formatString );
    }
    #endregion

    #region Equality

    /// <summary>
    /// Tests if object is equal to this HermitianBandMatrix.
    /// </summary>
    public override Boolean Equals( Object o )
    {
      if ( o == null
           || o.GetType() != this.GetType() ) 
        return false;

      FloatHermitianBandMatrix AHermBand = (FloatHermitianBandMatrix)o;

      if ( AHermBand.order_ != order_ || AHermBand.halfBandwidth_ != halfBandwidth_ )
        return false;

      // Only stored diagonals are compared, since both matrices have the same order and
      // half-bandwidth and every other entry is zero.
      for ( Int32 i = 0; i <= halfBandwidth_; i++ )
        if ( Diagonal(i) != AHermBand.Diagonal(i) )
          return false;

      return true;
    }

    /// <summary>
    /// Returns the hash code for this HermitianBandMatrix. 
    /// </summary>
    public override Int32 GetHashCode()
    {
      Int32 hash = 0;
      // XOR of the diagonal hashes plus order and half-bandwidth; equal matrices give equal hashes
      // because Equals compares the same diagonals.
      for (Int32 i = 0; i <= halfBandwidth_; i++)
        hash ^= Diagonal(i).GetHashCode();
      hash ^= order_;
      hash ^= halfBandwidth_;

      return hash;
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Access to diagonals.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method is not public because the returned vector is a
    /// view onto the data vector for the matrix. It is useful
    /// for virtual numerical methods operating on the banded matrix.
    /// </para>
    /// </remarks>
    /// <param name="k">Super-diagonal.</param>
    /// <exception cref="IndexOutOfRangeException">Thrown if the diagonal
    /// is out of bounds, i.e. greater than the half-bandwidth.
    /// </exception>
    internal FloatComplexVector Diagonal( Int32 k )
    {
      if ( k < 0 )
      {
        String msg = String.Format("Diagonal {0} is invalid. Must be positive for a super diagonal", k);
        throw new IndexOutOfRangeException( msg );
      }
      // A diagonal past the band but inside the matrix is returned as a new zero vector not tied
      // to the storage, so writes to it are lost.
      if ( k > order_-1 )
      {
        String msg = String.Format("Diagonal {0} exceeds the number of columns {1}", k, order_);
        throw new IndexOutOfRangeException( msg );
      }
      if ( k > halfBandwidth_ )
        return new FloatComplexVector( order_-k );
      else
        return dataVector_[DiagonalSlice(k)];
    }

    /// <summary>
    /// Access to the main diagonal.
    /// </summary>
    /// <remarks>
    /// This method is not public because the returned
    /// vector is a view onto the data vector for the matrix. It is useful
    /// for virtual numerical methods operating on the banded matrix.
    /// </remarks>
    internal FloatComplexVector Diagonal()
    {
      return Diagonal(0);
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Implements <see cref="ISerializable.GetObjectData"/>.
    /// </summary>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( HalfBandwidthName, halfBandwidth_, halfBandwidth_.GetType() );
      si.AddValue( OrderName, order_, order_.GetType() );
      // The vector adds its entries into the same info, so their names must not clash with
      // HalfBandwidth or Order.
      dataVector_.GetObjectData( si, ctx );
    }

    #endregion
    
    #region Shape Changing Methods

    /// <summary>
    /// Resize the matrix.
    /// </summary>
    /// <remarks>
    /// Only enlarging the matrix results in retaining the original values; otherwise, the 
    /// matrix is resized to contain the upper left subset of values from the original matrix.
    /// </remarks>
    public void Resize( Int32 order )
    {
      // The new order must still satisfy the band check in the constructor, or resizing throws
      // before any change is made.
      FloatHermitianBandMatrix tmp = new FloatHermitianBandMatrix(order, halfBandwidth_);
      FloatComplexVector tmpStore, thisStore;
      Slice firstSlice = new Slice(0,1);
      Slice allSlice = Slice.All;
      for (Int32 d = 0; d <= halfBandwidth_; d++)
      {
        tmpStore = tmp.Diagonal(d);
        thisStore = Diagonal(d);
        // Each diagonal copies the shorter length: shrinking keeps the leading part and enlarging
        // leaves the new tail zero.
        if (tmpStore.Length <= thisStore.Length)
        {
          firstSlice.Set(0, tmpStore.Length, 1);
          tmpStore[allSlice] = thisStore[firstSlice];
        }
        else
        {
          firstSlice.Set(0, thisStore.Length, 1);
          tmpStore[firstSlice] = thisStore[allSlice];
        }

      }
      // Any shallow copy stops sharing data with this matrix once the new storage is swapped in.
      dataVector_ = tmp.dataVector_;
      order_ = order;
    }

    /// <summary>
    /// Resize the banded matrix, with a new order and half-bandwidth.
    /// </summary>
    public void Resize( Int32 order, Int32 halfBandwidth )
    {
      FloatHermitianBandMatrix tmp = new FloatHermitianBandMatrix(order, halfBandwidth);
      // Only diagonals present in both the old and new band are copied; new outer diagonals start
      // as zero.
      Int32 d = halfBandwidth < halfBandwidth_ ? halfBandwidth : halfBandwidth_;
      FloatComplexVector tmpStore, thisStore;
      Slice firstSlice = new Slice(0,1);
      Slice allSlice = Slice.All;
      for (Int32 i = 0; i <= d; i++)
      {
        tmpStore = tmp.Diagonal(i);
        thisStore = Diagonal(i);
        if (tmpStore.Length <= thisStore.Length)
        {
          firstSlice.Set(0, tmpStore.Length, 1);
          tmpStore[allSlice] = thisStore[firstSlice];
        }
        else
        {
          firstSlice.Set(0, thisStore.Length, 1);
          tmpStore[firstSlice] = thisStore[allSlice];
        }
      }
      dataVector_ = tmp.dataVector_;
      order_ = order;
      halfBandwidth_ = halfBandwidth;
    }

    #endregion

    #region Private Utility Methods
    //
    // Auxiliary functions.
    //

    String FormatMatrix( Boolean useFormatString, String formatString )
    {
      FloatComplex defaultElt = new FloatComplex(0,0);

      StringBuilder matStr = new StringBuilder();
      // The header shows the half-bandwidth then order x order; the third argument is unused by
      // the format.
      String header = string.Format( "{0} {1}x{1} [ ", halfBandwidth_, order_, order_ );
      matStr.Append( header );

      for ( Int32 i = 0; i < order_; i++ )
      {
        for ( Int32 j = 0; j < order_; j++ )
        {
          if ( j-i > halfBandwidth_ || i-j > halfBandwidth_ )
            if ( useFormatString )
              matStr.Append( defaultElt.ToString(formatString) );
            else
              matStr.Append( defaultElt );
          else
            if ( useFormatString )
              matStr.Append( this[i, j].ToString(formatString) );
            else
              matStr.Append( this[i, j] );
          matStr.Append( ' ' );

          // An extra space separates rows, since the whole matrix is written on one line.
          if ( j == order_-1 && i < order_-1 )
            matStr.Append( ' ' );
        }
      }

      matStr.Append( ']' );
      return matStr.ToString();
    }

    Int32 DataIndex( Int32 r, Int32 c )
    {
      // Element (r,c) with c>=r sits at r + halfBandwidth + c*halfBandwidth, which equals
      // (halfBandwidth - (c-r)) + c*(halfBandwidth+1): column c holds halfBandwidth+1 slots with
      // the main diagonal last. With half-bandwidth 2, (1,3) maps to 1+2+6=9 = 0+3*3.
      if ( c >= r )    // index into upper triangular part
        return r + halfBandwidth_ + c*halfBandwidth_; 
      else             // index into lower triangular part
        return c + halfBandwidth_ + r*halfBandwidth_; 
    }

    Boolean CheckSize( Int32 r, Int32 c )
    {
      return order_ == r && order_ == c;
    }

    Slice DiagonalSlice( Int32 k )
    {
      // Sub-diagonal k is the conjugate of super-diagonal k, so both map to the same storage.
      k = ( k >= 0 ? k : -k );

      if ( k > halfBandwidth_ )
      {
        String msg = String.Format( "Diagonal {0} exceeds the upper bandwidth {1}", k, halfBandwidth_ );
        throw new IndexOutOfRangeException( msg );
      }

      // Diagonal k starts at (0,k) and steps one column at a time, with stride halfBandwidth+1 and
      // order-k elements; with half-bandwidth 2 and k=1 it starts at 4 with stride 3.
      return new Slice( DataIndex(0, k), order_ - k, halfBandwidth_+1  );
    }
    #endregion

    #region Public Member Functions
    //
    // Public functions.
    //

    /// <summary>
    /// Set the matrix's diagonal entries to be real values.
    /// </summary>
    /// <remarks>Use this method to make the matrix satisfy
    /// the constraints of a Hermitian matrix.</remarks>
    public void MakeDiagonalReal()
    {
      MatrixDotNetBlas.BandedMakeDiagonalReal( order_, dataVector_.DataBlock, dataVector_.Stride, halfBandwidth_ );
    }

    /// <summary>
    /// Tests whether the matrix's diagonal entries are real values.
    /// </summary>
    public Boolean IsDiagonalReal()
    {
      return MatrixDotNetBlas.BandedIsDiagonalReal( order_, dataVector_.DataBlock, dataVector_.Stride, halfBandwidth_ );
    }

    /// <summary>
    /// Returns the transpose of this matrix.
    /// </summary>
    public FloatHermitianBandMatrix Transpose()
    {
      FloatComplexVector data = new FloatComplexVector(dataVector_.Length);
      MatrixDotNetBlas.Transpose(order_, dataVector_.DataBlock, dataVector_.Stride, halfBandwidth_, data.DataBlock);
      return new FloatHermitianBandMatrix(data, order_, halfBandwidth_);      
    }

    #endregion

    #region Operators
    //
    // Mathematical operators.
    //


    /// <summary>
    /// Unary minus operator: negate all entries of the matrix.
    /// </summary>
    public static FloatHermitianBandMatrix Negate( FloatHermitianBandMatrix A )
    {
      return -A;
    }

    /// <summary>
    /// Component-wise addition of two NMathMatrix.FloatHermitianBandMatrixs.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not the same size matrices.</exception>
    public static FloatHermitianBandMatrix Add(FloatHermitianBandMatrix A, FloatHermitianBandMatrix B)
    {
      return A + B;
    }

    /// <summary>
    /// Entry-wise subtraction between two NMathMatrix.FloatHermitianBandMatrices.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not of the same size.</exception>
    public static FloatHermitianBandMatrix Subtract(FloatHermitianBandMatrix A, FloatHermitianBandMatrix B)
    {
      return A - B;
    }

    /// <summary>
    /// Multiplies two Hermitian banded matrices.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not of the same size.</exception>
    public static FloatHermitianBandMatrix Multiply(FloatHermitianBandMatrix A, FloatHermitianBandMatrix B)
    {
      return A * B;
    }

    /// <summary>
    /// Multiplies a NMathMatrix.FloatHermitianBandMatrix by a Complex32 scalar.
    /// </summary>
    public static FloatHermitianBandMatrix Multiply(FloatComplex a, FloatHermitianBandMatrix A)
    {
      return a * A;
    }
  
    /// <summary>
    /// Multiplies a NMathMatrix.FloatHermitianBandMatrix by a Complex32 scalar.
    /// </summary>
    public static FloatHermitianBandMatrix Multiply(FloatHermitianBandMatrix A, FloatComplex a)
    {
      return A * a;
    }

    /// <summary>
    /// Divides two Hermitian banded matrices.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not of the same size or if the bandwidth of <c>A</c> exceeds
    /// the bandwidth of <c>B</c>.</exception>
    public static FloatHermitianBandMatrix Divide(FloatHermitianBandMatrix A, FloatHermitianBandMatrix B)
    {
      return A / B;
    }

    /// <summary>
    /// Divides a Complex32 scalar by a NMathMatrix.FloatHermitianBandMatrix.
    /// </summary>
    public static FloatHermitianBandMatrix Divide(FloatComplex a, FloatHermitianBandMatrix A)
    {
      return a / A;
    }
  
    /// <summary>
    /// Divides a NMathMatrix.FloatHermitianBandMatrix by a Complex32 scalar.
    /// </summary>
    public static FloatHermitianBandMatrix Divide(FloatHermitianBandMatrix A, FloatComplex a)
    {
      return A / a;
    }

    /// <summary>
    /// Converts a <see cref="CenterSpace.NMath.Matrix.FloatSymBandMatrix" /> into a <see cref="CenterSpace.NMath.Matrix.FloatHermitianBandMatrix" />
    /// </summary>
    public static implicit operator FloatHermitianBandMatrix(FloatSymBandMatrix A)
    {
      // The data vector of A is cast rather than copied; the result has the same order and
      // half-bandwidth as A.
      return new FloatHermitianBandMatrix((FloatComplexVector) A.DataVector, A.Order, A.HalfBandwidth);
    }


    /// <summary>
    /// Unary plus operator: returns the matrix unchanged.
    /// </summary>
    public static FloatHermitianBandMatrix operator+( FloatHermitianBandMatrix A )
    {
      return A;
    }

    /// <summary>
    /// Unary minus operator: negate all entries of the matrix.
    /// </summary>
    public static FloatHermitianBandMatrix operator-( FloatHermitianBandMatrix A )
    {
      // The result is built entry by entry through the indexer, which writes each stored value
      // twice (once as (i,j) and once as the conjugate of (j,i)) and yields the same data.
      FloatHermitianBandMatrix HermBandRes = new FloatHermitianBandMatrix(A.order_, A.halfBandwidth_);
      for ( Int32 i = 0; i < A.order_; i++ )
      {
        for ( Int32 j = 0; j < A.order_; j++ )
        {
          if ( j-i > A.halfBandwidth_ || i-j > A.halfBandwidth_ )
            continue;
          HermBandRes[i, j] = -A[i, j];
        }
      }

      return HermBandRes;
    }

    /// <summary>
    /// Equality operator for matrices.
    /// </summary>
    public static Boolean operator==( FloatHermitianBandMatrix A, FloatHermitianBandMatrix B )
    {
      if ( (Object)A == null )
        return (Object)B == null;
      else
        return A.Equals(B);
    }

    /// <summary>
    /// Not equal operator for matrices.
    /// </summary>
    public static Boolean operator!=( FloatHermitianBandMatrix A, FloatHermitianBandMatrix B )
    {
      return !(A == B);
    }

    /// <summary>
    /// Addition operator: add two compatible matrices elementwise.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not the same size matrices.</exception>
    public static FloatHermitianBandMatrix operator+( FloatHermitianBandMatrix A, FloatHermitianBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new
          MismatchedSizeException( "Adding Hermitian banded matrices", A.order_, A.order_, B.order_, B.order_ );

      FloatHermitianBandMatrix wide, narrow;
      // The result takes the wider band; diagonals past the narrower band are copied from the
      // wider matrix alone.
      if ( A.halfBandwidth_ >= B.halfBandwidth_ )
      {
        wide = A;
        narrow = B;
      }
      else
      {
        wide = B;
        narrow = A;
      }

      FloatHermitianBandMatrix retHerm = new FloatHermitianBandMatrix( A.order_, wide.halfBandwidth_ );
      for ( Int32 i = 0; i <= retHerm.halfBandwidth_; i++ )
      {
        if ( i <= narrow.halfBandwidth_ )
          FloatComplexVector.Add( A.Diagonal(i), B.Diagonal(i), retHerm.Diagonal(i) );
        else
          retHerm.Diagonal(i)[Slice.All] = wide.Diagonal(i);
      }
      return retHerm;
    }

    /// <summary>
    /// Subtraction operator: subtract two compatible matrices elementwise.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not the same size matrices.</exception>
    public static FloatHermitianBandMatrix operator-( FloatHermitianBandMatrix A, FloatHermitianBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new
          MismatchedSizeException( "Subtracting Hermitian banded matrices", A.order_, A.order_, B.order_, B.order_ );

      FloatHermitianBandMatrix wide, narrow;
      Boolean BNeg;
      if ( A.halfBandwidth_ >= B.halfBandwidth_ )
      {
        wide = A;
        narrow = B;
        BNeg = false;
      }
      else
      {
        wide = B;
        narrow = A;
        // When B has the wider band, its outer diagonals must be negated because they are
        // subtracted from the zeros of A.
        BNeg = true;
      }

      FloatHermitianBandMatrix retHerm = new FloatHermitianBandMatrix( A.order_, wide.halfBandwidth_ );
      for ( Int32 i = 0; i <= retHerm.halfBandwidth_; i++ )
      {
        if ( i <= narrow.halfBandwidth_ )
          FloatComplexVector.Subtract( A.Diagonal(i), B.Diagonal(i), retHerm.Diagonal(i) );
        else
        {
          FloatComplexVector wideDiag = wide.Diagonal(i);
          FloatComplexVector retHermDiag = retHerm.Diagonal(i);
          if ( BNeg )
            for ( Int32 j = 0; j < wideDiag.Length; j++ )
              retHermDiag[j] = -wideDiag[j];
          else
            retHermDiag[Slice.All] = wideDiag;
        }
      }
      return retHerm;
    }

    /// <summary>
    /// Multiplies two Hermitian banded matrices.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not of the same size.</exception>
    public static FloatHermitianBandMatrix operator*( FloatHermitianBandMatrix A, FloatHermitianBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new
          MismatchedSizeException( "Multiplying banded matrices", A.order_, A.order_, B.order_, B.order_ );

      // Element-wise product is zero outside the narrower band, so the result uses the smaller
      // half-bandwidth.
      Int32 minBand = ( A.halfBandwidth_ < B.halfBandwidth_ ? A.halfBandwidth_ : B.halfBandwidth_ );
      FloatHermitianBandMatrix retHerm = new FloatHermitianBandMatrix( A.order_, minBand );
      for ( Int32 i = 0; i <= retHerm.halfBandwidth_; i++ )
        FloatComplexVector.Multiply( A.Diagonal(i), B.Diagonal(i), retHerm.Diagonal(i) );
 
      return retHerm;
    }

    /// <summary>
    /// Multiplies a Hermitian banded matrix by a Complex32 scalar.
    /// </summary>
    public static FloatHermitianBandMatrix operator*( FloatComplex a, FloatHermitianBandMatrix A )
    {
      FloatHermitianBandMatrix retHerm = new FloatHermitianBandMatrix( A.order_, A.halfBandwidth_ );
      for ( Int32 i = 0; i <= retHerm.halfBandwidth_; i++ )
        FloatComplexVector.Multiply( a, A.Diagonal(i), retHerm.Diagonal(i) );

      return retHerm;
    }
  
    /// <summary>
    /// Multiplies a Hermitian banded matrix by a Complex32 scalar.
    /// </summary>
    public static FloatHermitianBandMatrix operator*( FloatHermitianBandMatrix A, FloatComplex a )
    {
      return a * A;
    }

    /// <summary>
    /// Divides two Hermitian banded matrices.
    /// </summary>
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and <c>B</c>
    /// are not of the same size or if the bandwidth of <c>A</c> exceeds the
    /// bandwidth of <c>B</c>.</exception>
    public static FloatHermitianBandMatrix operator/( FloatHermitianBandMatrix A, FloatHermitianBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new
          MismatchedSizeException( "Dividing banded matrices", A.order_, A.order_, B.order_, B.order_ );

      // Element-wise division by an entry outside the band of B would divide by zero, so A may not
      // be wider than B.
      if ( A.halfBandwidth_ > B.halfBandwidth_ )
        throw new
          MismatchedSizeException( "Dividing banded matrices, incompatible bandwidths" );

      FloatHermitianBandMatrix retHerm = new FloatHermitianBandMatrix(A.order_, A.halfBandwidth_);
      for (Int32 i = 0; i <= retHerm.halfBandwidth_; i++)
        FloatComplexVector.Divide( A.Diagonal(i), B.Diagonal(i), retHerm.Diagonal(i) );

      return retHerm;
    }

    /// <summary>
    /// Divides a Complex32 scalar by a NMathMatrix.FloatHermitianBandMatrix.
    /// </summary>
    public static FloatHermitianBandMatrix operator/(FloatComplex a, FloatHermitianBandMatrix A)
    {
      FloatHermitianBandMatrix ret = new FloatHermitianBandMatrix(A.order_, A.halfBandwidth_);
      for (Int32 i = 0; i <= ret.halfBandwidth_; i++)
        FloatComplexVector.Divide(a, A.Diagonal(i), ret.Diagonal(i));

      return ret;
    }
  
    /// <summary>
    /// Divides a NMathMatrix.FloatHermitianBandMatrix by a Complex32 scalar.
    /// </summary>
    public static FloatHermitianBandMatrix operator/(FloatHermitianBandMatrix A, FloatComplex a)
    {
      FloatHermitianBandMatrix ret = new FloatHermitianBandMatrix(A.order_, A.halfBandwidth_);
      for (Int32 i = 0; i <= ret.halfBandwidth_; i++)
        FloatComplexVector.Divide(A.Diagonal(i), a, ret.Diagonal(i));

      return ret;
    }

    #endregion

    private static LicenseChecker license = new LicenseChecker();
  }
}
