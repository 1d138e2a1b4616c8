/*
 * Stores a symmetric banded float matrix by keeping only the main diagonal and the halfBandwidth_
 * diagonals above it, packed column by column into one FloatVector. A lower-triangle position
 * (r,c) is read from the same slot as (c,r). DataIndex maps single positions onto that vector and
 * DiagonalSlice maps whole diagonals. The indexer and FormatMatrix go through DataIndex; the
 * conversion constructors, Equals, Resize and the arithmetic operators work diagonal by diagonal
 * through Diagonal(k), which hands out slices of the storage. The binary and scalar operators
 * build a fresh result matrix and write into its diagonal slices, while Clone, ShallowCopy and
 * DeepenThisCopy differ in whether the data vector is copied or shared.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Invariant: dataVector_ has at least order_*(halfBandwidth_+1) entries in column-major upper
  /// band layout. Column c takes hb+1 slots with its main-diagonal entry in the last slot, so the
  /// first hb-c slots of each column c &lt; hb are padding that no matrix position maps to.
  /// </summary>
  [Serializable]
  public class FloatSymBandMatrix : ICloneable, ISerializable
  {
    // private fields
    private int halfBandwidth_; // Number of diagonals below the main diagonal.
    /// <summary>
    /// Number of rows and of columns. The order-based, data and dense-matrix constructors require
    /// it to be at least 2*halfBandwidth_+1.
    /// </summary>
    private int order_;
    /// <summary>
    /// Band storage laid out as described at DataIndex; each stored value stands for both (r,c) and
    /// (c,r).
    /// </summary>
    private FloatVector dataVector_;

    // Names used in serialization
    private const string HalfBandwidthName = "HalfBandwidth";
    /// <summary>
    /// These keys sit in the same SerializationInfo as the entries the data vector adds in
    /// GetObjectData, so their names must not clash with the vector's own names.
    /// </summary>
    private const string OrderName = "Order";
    private const string DataVectorName = "DataVector";

    #region Constructors

    /// <summary>
    /// Allocates order*(halfBandwidth+1) entries: order 5 with halfBandwidth 1 gives 10. Order 2
    /// with halfBandwidth 1 throws, because the full band width of 3 does not fit.
    /// </summary>
    public FloatSymBandMatrix( int order, int halfBandwidth ) 
    {
      if ( order < 2 * halfBandwidth + 1 ) 
      {
        string s = String.Format( "FloatSymBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.",
        order, 2 * halfBandwidth + 1 );
        throw new InvalidArgumentException( s );
      }
      halfBandwidth_ = halfBandwidth;
      order_ = order;
      dataVector_ = new FloatVector( order_ * ( halfBandwidth_ + 1 ) );
    }
    /// <summary>
    /// Keeps the given vector itself as storage instead of copying it, which is how ShallowCopy and
    /// LeadingSubmatrix build matrices over existing data. A longer vector passes the length check,
    /// and its tail stays unused.
    /// </summary>
    public FloatSymBandMatrix( FloatVector data, int order, int halfBandwidth )
    {
      if ( order < 2 * halfBandwidth + 1 )
      {
        string s = String.Format( "FloatSymBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.",
        order, 2 * halfBandwidth + 1 );
        throw new InvalidArgumentException( s );
      }
      if ( data.Length < order * ( halfBandwidth + 1 ) )
        throw new InvalidArgumentException( "FloatSymBandMatrix constructor: data vector has too few elements." );
      halfBandwidth_ = halfBandwidth;
      order_ = order;
      dataVector_ = data;
    }
    /// <summary>
    /// Reads only diagonals 0..halfBandwidth of A. Entries below A's main diagonal and outside the
    /// band are ignored, so a nonsymmetric A yields the symmetric matrix of its upper band.
    /// </summary>
    public FloatSymBandMatrix( FloatMatrix A, int halfBandwidth ) 
    {
      if(A.Rows != A.Cols) 
        throw new MatrixNotSquareException("FloatSymBandMatrix constructor: input matrix is not square.",A.Rows, A.Cols);
      if(A.Rows < 2 * halfBandwidth + 1) 
      {
        string s = String.Format("FloatSymBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.", A.Rows, 2 * halfBandwidth + 1);
        throw new InvalidArgumentException(s);
      }

      order_ = A.Rows;
      halfBandwidth_ = halfBandwidth;
      dataVector_ = new FloatVector( ( halfBandwidth_ + 1 ) * order_ );

      // Copy the upper diagonals
      Slice s1;
      for ( int k = 0; k <= halfBandwidth_; k++ ) 
      {
        s1 = DiagonalSlice( k );
        dataVector_[ s1 ] = A.Diagonal( k );
      } 
    }
    /// <summary>
    /// Fixes the half bandwidth at 1 and copies A's main and first upper diagonal; A's lower
    /// diagonal is not read.
    /// </summary>
    public FloatSymBandMatrix( FloatTriDiagMatrix A )
    {
      if ( A.Rows != A.Cols )
        throw new MatrixNotSquareException("FloatSymBandMatrix constructor: input matrix is not square.",A.Rows, A.Cols);
      order_ = A.Rows;
      halfBandwidth_ = 1;
      dataVector_ = new FloatVector( ( halfBandwidth_ + 1 ) * order_ );
      dataVector_[ DiagonalSlice( 0 ) ] = A.Diagonal( 0 ); 
      dataVector_[ DiagonalSlice( 1 ) ] = A.Diagonal( 1 );
    }
    /// <summary>
    /// Takes A's upper bandwidth as the half bandwidth and copies only A's upper diagonals, so A's
    /// lower bandwidth and lower diagonals play no part.
    /// </summary>
    public FloatSymBandMatrix( FloatBandMatrix A ) 
    {
      if(A.Rows != A.Cols)
        throw new MatrixNotSquareException("FloatSymBandMatrix constructor: input matrix is not square.",A.Rows, A.Cols);
      order_ = A.Rows;
      halfBandwidth_ = A.UpperBandwidth;
      dataVector_ = new FloatVector((halfBandwidth_ + 1) * order_);
      Slice diagonal;
      for (int i = 0; i <= halfBandwidth_; i++) 
      {
        diagonal = DiagonalSlice(i);
        dataVector_[diagonal] = A.Diagonal(i);
      }
    }
    /// <summary>
    /// Reads the two sizes under the names GetObjectData wrote, then lets FloatVector rebuild the
    /// data from the same SerializationInfo. The size rules of the other constructors are not
    /// checked again.
    /// </summary>
    public FloatSymBandMatrix( SerializationInfo si, StreamingContext ctx )
    {
      halfBandwidth_ = (int) si.GetValue( HalfBandwidthName, typeof(int) );
      order_ = (int) si.GetValue( OrderName, typeof(int) );
      dataVector_ = new FloatVector( si, ctx );
    }

    #endregion
    #region Properties

    public int Rows  
    { 
      get { return order_; } 
    }
    public int Cols  
    { 
      get { return order_; } 
    }
    public int Order 
    {
      get { return order_; }
    }
    public int HalfBandwidth 
    { 
      get { return halfBandwidth_; } 
    }
    /// <summary>
    /// Counts every diagonal the band can occupy on both sides of the main one: half bandwidth 2
    /// gives 5.
    /// </summary>
    public int Bandwidth 
    {
      get { return 2 * halfBandwidth_ + 1; }
    }
    /// <summary>
    /// Returns the storage vector itself, so writing to it changes the matrix. Padding slots have
    /// no matrix position.
    /// </summary>
    public FloatVector DataVector 
    {
      get { return dataVector_; }
    }

    #endregion
    #region Indexers

    /// <summary>
    /// (r,c) and (c,r) map to the same slot through DataIndex, so the matrix stays symmetric by
    /// construction. Positions more than halfBandwidth_ off the diagonal read as 0. Writing 0 there
    /// is ignored, and writing any other value there throws NonModifiableElementException.
    /// </summary>
    public float this[int row, int col] 
    {
      get 
      {
        if ( row >= order_ || col >= order_ ) 
        {
          string s = String.Format( "({0},{1}) is out of bounds.", row, col );
          throw new IndexOutOfRangeException( s );
        }
        if ( ( col - row > halfBandwidth_ ) || ( row - col > halfBandwidth_ ) )
          return 0.0F;

        return dataVector_[ DataIndex( row, col ) ];
      }
      set 
      {
        if ( row >= order_ || col >= order_ ) 
        {
          string s = String.Format( "({0},{1}) is out of bounds.", row, col );
          throw new IndexOutOfRangeException( s );
        }
        if ( ( col - row > halfBandwidth_ ) || ( row - col > halfBandwidth_ ) ) 
        {
          if (value != 0.0) 
          {
            string s = String.Format( "({0},{1}) is outside the bandwidth of the matrix.", row, col );
            throw new NonModifiableElementException( s );
          }
          return;
        }
        dataVector_[ DataIndex( row, col ) ] = value;
      }
    }

    #endregion
    #region Object method overrides

    /// <summary>
    /// Copies the data vector, so the clone and this matrix change independently. ShallowCopy
    /// shares the vector instead, and DeepenThisCopy later gives this matrix its own copy.
    /// </summary>
    public Object Clone()
    {
      return new FloatSymBandMatrix( (FloatVector) dataVector_.Clone(), order_, halfBandwidth_ );
    }
    public FloatSymBandMatrix ShallowCopy()
    {
      return new FloatSymBandMatrix( dataVector_, order_, halfBandwidth_ );
    }
    public void DeepenThisCopy()
    {
      dataVector_ = (FloatVector) dataVector_.Clone();
    }
    /// <summary>
    /// The first k*(hb+1) storage entries are exactly the first k columns, which hold the complete
    /// band of the leading k-by-k block; for hb 1 and k 3 that is 6 entries. k must be at least
    /// 2*hb+1, or the constructor throws.
    /// </summary>
    public FloatSymBandMatrix LeadingSubmatrix( int k )
    {
      FloatVector subdata = dataVector_[new Slice( 0, k * (halfBandwidth_ + 1) )];
      return new FloatSymBandMatrix( subdata, k, halfBandwidth_ );
    }
    public override string ToString() 
    {
      return FormatMatrix(false,null);
    }
    public string ToString(string formatString) 
    {
      return FormatMatrix(true, formatString);
    }

    #region Equality operators

    /// <summary>
    /// Compares order and half bandwidth first, then only diagonals 0..hb through FloatVector's !=.
    /// Padding slots and any unused tail of the data vector therefore do not affect equality, and
    /// an instance of a different runtime type is never equal.
    /// </summary>
    public override bool Equals( Object o ) 
    {
      if ( o == null || o.GetType() != this.GetType() ) 
        return false;
      FloatSymBandMatrix objMat = (FloatSymBandMatrix)o;
      if ( objMat.order_ != order_ || objMat.halfBandwidth_ != halfBandwidth_ ) 
        return false;
      for ( int i = 0; i <= halfBandwidth_; i++ ) 
        if ( Diagonal( i ) != objMat.Diagonal( i ) ) 
          return false;
      return true;
    }
    /// <summary>
    /// Combines the hash of each stored diagonal with order and half bandwidth by XOR. Reading
    /// through Diagonal keeps padding slots out of the hash, as in Equals.
    /// </summary>
    public override int GetHashCode() 
    {
      int val = 0;
      for ( int i = 0; i <= halfBandwidth_; i++ ) 
        val ^= Diagonal( i ).GetHashCode();
      val ^= order_;
      val ^= halfBandwidth_;
      return val;
    }
    #endregion

    #endregion
    #region Row, column and diagonal access

    /// <summary>
    /// Negative k is folded to |k| because the matrix is symmetric, and k above order_-1 throws.
    /// Within the band the result is a slice over the storage, which the operators write into.
    /// Outside the band a new vector of length order_-k is returned, and it is not tied to the
    /// matrix.
    /// </summary>
    public FloatVector Diagonal( int k ) 
    {
      k = k >= 0 ? k : -k;

      if ( k > order_ - 1 ) 
      {
        string s = String.Format( "Diagonal {0} exceeds the number of columns {1}", k, order_ );
        throw new IndexOutOfRangeException( s );
      }

      if ( k > halfBandwidth_ ) 
        return new FloatVector( order_ - k );

      return dataVector_[ DiagonalSlice( k ) ];

    }
    public FloatVector Diagonal() 
    {
      return Diagonal( 0 );
    }

    #endregion
    #region Serializer

    /// <summary>
    /// Writes the sizes under their own names, then has the data vector add its entries to the same
    /// SerializationInfo; the deserialization constructor reads them back in that arrangement.
    /// </summary>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( HalfBandwidthName, halfBandwidth_, halfBandwidth_.GetType() );
      si.AddValue( OrderName, order_, order_.GetType() );
      dataVector_.GetObjectData( si, ctx );
    }

    #endregion
    #region Methods

    /// <summary>
    /// Keeps the half bandwidth and copies the leading part of each diagonal that fits in both
    /// sizes. Going from order 5 to 3 with hb 1, diagonal 0 keeps 3 of 5 values and diagonal 1
    /// keeps 2 of 4. When growing, extra positions keep the values tmp was created with. A new
    /// order below 2*hb+1 makes tmp's constructor throw before this matrix changes.
    /// </summary>
    public void Resize( int order )
    {
      FloatSymBandMatrix tmp = new FloatSymBandMatrix( order, halfBandwidth_ );
      
      FloatVector tmpDiagView, diagView;
      Slice s1 = new Slice( 0, 1 );
      Slice sAll = Slice.All;

      for ( int k = 0; k <= halfBandwidth_; k++ )
      {
        tmpDiagView = tmp.Diagonal( k );
        diagView = Diagonal( k );

        // The copy length is the shorter diagonal's length, and s1 selects that prefix on
        // whichever side is longer.
        if ( tmpDiagView.Length <= diagView.Length )
        {
          s1.Set( 0, tmpDiagView.Length, 1 );
          tmpDiagView[ sAll ] = diagView[ s1 ];
        }
        else
        {
          s1.Set( 0, diagView.Length, 1 );
          tmpDiagView[ s1 ] = diagView[ sAll ];
        }
      }

      // Fields are replaced only after every diagonal has been copied.
      dataVector_ = tmp.dataVector_;
      order_ = order;
    }

    /// <summary>
    /// Copies diagonals 0..min(old, new) half bandwidth as Resize(order) does. Diagonals beyond a
    /// narrower new band are lost, and extra diagonals of a wider band keep their initial values.
    /// </summary>
    public void Resize( int order, int halfBandwidth )
    {
      FloatSymBandMatrix tmp = new FloatSymBandMatrix( order, halfBandwidth );

      int commonBW = ( halfBandwidth < halfBandwidth_ ) ? halfBandwidth : halfBandwidth_;

      FloatVector tmpDiagView, diagView;
      Slice s1 = new Slice( 0, 1 );
      Slice sAll = Slice.All;

      for ( int k = 0; k <= commonBW; k++ )
      {
        tmpDiagView = tmp.Diagonal( k );
        diagView = Diagonal( k );

        if ( tmpDiagView.Length <= diagView.Length )
        {
          s1.Set( 0, tmpDiagView.Length, 1 );
          tmpDiagView[ sAll ] = diagView[ s1 ];
        }
        else
        {
          s1.Set( 0, diagView.Length, 1 );
          tmpDiagView[ s1 ] = diagView[ sAll ];
        }
      }

      dataVector_ = tmp.dataVector_;
      order_ = order;
      halfBandwidth_ = halfBandwidth;
    }
    #endregion
    #region Private helper methods

    /// <summary>
    /// Produces the half bandwidth, the size, then all entries row by row, with zeros outside the
    /// band. For hb 1 and order 3 the result is "1 3x3 [ a b 0  b d e  0 e f ]".
    /// </summary>
    private string FormatMatrix( bool useFormatString, string formatString )
    {
      float zero = 0.0F;
      StringBuilder sb = new StringBuilder();
      string matString = String.Format( "{0} {1}x{1} [ ", halfBandwidth_, order_, order_ );
      sb.Append(matString);
      for ( int r = 0; r < order_; r++ ) 
      {
        for ( int c = 0; c < order_; c++ )
        {
          if ( ( c - r > halfBandwidth_ ) || ( r - c > halfBandwidth_ ) ) 
            if ( useFormatString )
              sb.Append( zero.ToString( formatString ) );
            else
              sb.Append( zero );
          else
            if ( useFormatString )  
            sb.Append( dataVector_[ DataIndex( r, c ) ].ToString( formatString ) );
          else
            sb.Append( dataVector_[ DataIndex( r, c ) ] );
          sb.Append( ' ' );
          // Adds a second space after the last entry of every row except the final one, to
          // separate rows.
          if ( c == order_ - 1 && r < order_ - 1 ) sb.Append( ' ' );
        }
      }
      sb.Append( ']' );
      return sb.ToString();
    }

    /// <summary>
    /// Returns the <paramref name="dataVector_"/> index of the matrix 
    /// element at (<paramref name="r"/>,<paramref name="c"/>)
    /// </summary>
    /// <param name="r">row index</param>
    /// <param name="c">column index</param>
    /// <returns><paramref name="dataVector_"/> index</returns>
    private int DataIndex( int r, int c ) 
    {
      // r + hb + c*hb equals c*(hb+1) + hb - (c-r): column c starts at c*(hb+1), and an entry c-r
      // above the diagonal sits c-r slots before the column's last slot. For hb 1, (1,2) gives
      // 1+1+2 = 4 and (2,2) gives 5. Below the diagonal the roles swap, so (2,1) also gives 4.
      if ( c >= r ) 
        return r + halfBandwidth_ + c*halfBandwidth_;
      else 
        return c + halfBandwidth_ + r*halfBandwidth_;
    }

    /// <summary>
    /// Verifies that the matrix has <paramref name="r"/> rows and 
    /// <paramref name="c"/> columns
    /// </summary>
    /// <param name="r">row index</param>
    /// <param name="c">column index</param>
    /// <returns>whether or not the matrix has <paramref name="r"/> rows and 
    /// <paramref name="c"/> columns</returns>
    private bool CheckSize( int r, int c ) 
    {
      return ( order_ == r && order_ == c );
    }

    /// <summary>
    /// Returns the Slice corresponding to the <paramref name="k"/> diagonal.
    /// The sign of <paramref name="k"/> is ignored.
    /// </summary>
    /// <param name="k">Diagonal index</param>
    /// <returns><paramref name="k"/> diagonal slice</returns>
    private Slice DiagonalSlice( int k ) 
    {
      k = k >= 0 ? k : -k;

      if ( k > halfBandwidth_ ) 
      {
        string s = String.Format( "Diagonal {0} exceeds the upper bandwidth {1}", k, halfBandwidth_ );
        throw new IndexOutOfRangeException( s );
      }

      // Starts at hb*(k+1), the slot of (0,k), steps hb+1 (one column) per element and takes
      // order_-k elements. For hb 1 and order 4, diagonal 0 is slots 1,3,5,7 and diagonal 1 is
      // slots 2,4,6.
      return new Slice( DataIndex( 0, k ), order_ - k, halfBandwidth_+1 );
    }

    #endregion
    #region Matrix operations

    /// <summary>
    /// A symmetric matrix is its own transpose, so the same instance is returned, not a copy;
    /// changes made through the result change this matrix.
    /// </summary>
    public FloatSymBandMatrix Transpose() 
    {
      return this;
    }

    #endregion
    #region FloatSymBandMatrix operator wrappers

    /// <summary>
    /// Each wrapper applies the matching operator below, with the same results and exceptions.
    /// </summary>
    public static FloatSymBandMatrix Negate( FloatSymBandMatrix A ) { return -A; }
    public static FloatSymBandMatrix Add( FloatSymBandMatrix A,FloatSymBandMatrix B ) { return A + B; }
    public static FloatSymBandMatrix Add( float a, FloatSymBandMatrix A ) { return a + A; }
    public static FloatSymBandMatrix Add( FloatSymBandMatrix A, float a ) { return A + a; }
    public static FloatSymBandMatrix Subtract( FloatSymBandMatrix A, FloatSymBandMatrix B ) { return A - B; }
    public static FloatSymBandMatrix Subtract( float a, FloatSymBandMatrix A ) { return a - A; }
    public static FloatSymBandMatrix Subtract( FloatSymBandMatrix A, float a ) { return A - a; }
    public static FloatSymBandMatrix Multiply( FloatSymBandMatrix A, FloatSymBandMatrix B ) { return A * B; }
    public static FloatSymBandMatrix Multiply( float a, FloatSymBandMatrix A ) { return a * A; }
    public static FloatSymBandMatrix Multiply( FloatSymBandMatrix A, float a ) { return A * a; }
    public static FloatSymBandMatrix Divide( FloatSymBandMatrix A, FloatSymBandMatrix B ) { return A / B; }
    public static FloatSymBandMatrix Divide( float a, FloatSymBandMatrix A ) { return a / A; }
    public static FloatSymBandMatrix Divide( FloatSymBandMatrix A, float a ) { return A / a; }

    #endregion
    #region FloatSymBandMatrix operators
    public static FloatSymBandMatrix operator +( FloatSymBandMatrix A ) { return A; }
    /// <summary>
    /// Scans every position of the full square and skips out-of-band ones. Because (r,c) and (c,r)
    /// share one slot, each off-diagonal stored value is written twice with the same negated value.
    /// </summary>
    public static FloatSymBandMatrix operator -( FloatSymBandMatrix A ) 
    {
      FloatSymBandMatrix negMat = new FloatSymBandMatrix( A.order_, A.halfBandwidth_ );
      for ( int r = 0; r < A.order_; r++ ) 
      {
        for ( int c = 0; c < A.order_; c++ ) 
        {
          if ( c - r > A.halfBandwidth_ || r - c > A.halfBandwidth_ ) 
          {
            continue;
          }
          else 
          {
            negMat[ r, c ] = -A[ r, c ];
          }
        }
      }
      return negMat;
    }

    // = and != operator overrides
    public static bool operator ==( FloatSymBandMatrix A, FloatSymBandMatrix B ) 
    {
      // Casting to object compares references, so this null test does not call this operator
      // again.
      if ( (object)A == null ) 
        return (object)B == null;
      return A.Equals( B );
    }
    public static bool operator !=( FloatSymBandMatrix A, FloatSymBandMatrix B ) { return !( A == B ); }

    public static FloatSymBandMatrix operator +( FloatSymBandMatrix A, FloatSymBandMatrix B ) 
    {
      // Only the orders must agree; the half bandwidths may differ.
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Adding symmetric banded matrices", A.order_, A.order_, B.order_, B.order_ );
      
      FloatSymBandMatrix W, N;

      // Set W to the matrix with the larger bandwidth
      if ( A.halfBandwidth_ >= B.halfBandwidth_ ) 
      {
        W = A; N = B;
      }
      else 
      {
        W = B; N = A;
      }

      FloatSymBandMatrix C = new FloatSymBandMatrix( A.order_, W.halfBandwidth_ );
      int k;
      Slice all = Slice.All;

      // Diagonals stored by both inputs are summed. Beyond the narrower band the other input is
      // zero, so the wider input's diagonal is copied. Half bandwidths 2 and 1 sum diagonals 0 and
      // 1 and copy diagonal 2.
      for ( k = 0; k <= C.halfBandwidth_; k++ )
        if ( k <= N.halfBandwidth_ )
          FloatVector.Add( A.Diagonal( k ), B.Diagonal( k ), C.Diagonal( k ) );
        else
          C.Diagonal( k )[ all ] = W.Diagonal( k );

      return C;
    }
    /// <summary>
    /// Adds a only to stored band entries. Positions outside the band stay 0, so with order 3 and
    /// hb 1 the result's (0,2) is 0, not a.
    /// </summary>
    public static FloatSymBandMatrix operator +( float a, FloatSymBandMatrix A ) 
    {
      FloatSymBandMatrix C = new FloatSymBandMatrix ( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Add( a, A.Diagonal( i ), C.Diagonal( i ) ); 
      return C;
    }
    public static FloatSymBandMatrix operator +( FloatSymBandMatrix A, float a ) { return a + A; }
    public static FloatSymBandMatrix operator -( FloatSymBandMatrix A, FloatSymBandMatrix B ) 
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Subtracting symmetric banded matrices", A.order_, A.order_, B.order_, B.order_ );

      FloatSymBandMatrix W, N;
      bool negate;

      // Set W to the matrix with the larger bandwidth
      if ( A.halfBandwidth_ >= B.halfBandwidth_ ) 
      {
        W = A; N = B; negate=false;
      }
      else 
      {
        W = B; N = A; negate = true;
      }

      FloatSymBandMatrix C = new FloatSymBandMatrix( A.order_, W.halfBandwidth_ );
      int k;
      Slice all = Slice.All;

      for ( k = 0; k <= C.halfBandwidth_; k++ )
        if ( k <= N.halfBandwidth_ )
          FloatVector.Subtract( A.Diagonal( k ), B.Diagonal( k ), C.Diagonal( k ) );
        else
        {
          FloatVector diag = W.Diagonal( k );
          FloatVector CDiag = C.Diagonal( k );

          // When B is the wider input, A is zero on B's extra diagonals, so the result there is
          // -B, negated entry by entry.
          if ( negate )
          {
            for ( int i = 0; i < diag.Length; i++ )
              CDiag[ i ] = - diag[ i ];
          }
          else
            CDiag[ all ] = diag;
        }

      return C;
    }
    /// <summary>
    /// As with scalar addition, only in-band entries become a minus the value; outside the band the
    /// result stays 0.
    /// </summary>
    public static FloatSymBandMatrix operator -( float a, FloatSymBandMatrix A ) 
    {
      FloatSymBandMatrix C = new FloatSymBandMatrix ( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Subtract( a, A.Diagonal( i ), C.Diagonal( i ) ); 
      return C;
    }
    public static FloatSymBandMatrix operator -( FloatSymBandMatrix A, float a )
    {
      FloatSymBandMatrix C = new FloatSymBandMatrix ( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Subtract( A.Diagonal( i ), a, C.Diagonal( i ) ); 
      return C;
    }
    /// <summary>
    /// Multiplies matching diagonals entry by entry; this is not a matrix product. Only the
    /// narrower band can be nonzero in both inputs, so the result takes the smaller half bandwidth:
    /// hb 2 times hb 1 gives hb 1.
    /// </summary>
    public static FloatSymBandMatrix operator *( FloatSymBandMatrix A, FloatSymBandMatrix B ) 
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Multiplying banded matrices", A.order_, A.order_, B.order_, B.order_ );
      int minBW = A.halfBandwidth_ < B.halfBandwidth_ ? A.halfBandwidth_ : B.halfBandwidth_;
      FloatSymBandMatrix C = new FloatSymBandMatrix( A.order_, minBW );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Multiply( A.Diagonal( i ), B.Diagonal( i ), C.Diagonal( i ) ); 
      return C;
    }

    public static FloatSymBandMatrix operator *( float a, FloatSymBandMatrix A ) 
    {
      FloatSymBandMatrix C = new FloatSymBandMatrix ( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Multiply( a, A.Diagonal( i ), C.Diagonal( i ) ); 
      return C;
    }
    public static FloatSymBandMatrix operator *( FloatSymBandMatrix A, float a ) { return a * A; }
    /// <summary>
    /// Divides matching diagonals entry by entry and keeps A's half bandwidth. A may not be wider
    /// than B, because A's extra diagonals would then be divided by B's zeros outside its band.
    /// </summary>
    public static FloatSymBandMatrix operator /( FloatSymBandMatrix A, FloatSymBandMatrix B ) 
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Dividing banded matrices", A.order_, A.order_, B.order_, B.order_ );
      if ( A.halfBandwidth_ > B.halfBandwidth_ )
        throw new MismatchedSizeException( "Dividing banded matrices, incompatible bandwidths" );
      FloatSymBandMatrix C = new FloatSymBandMatrix( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Divide( A.Diagonal( i ), B.Diagonal( i ), C.Diagonal( i ) ); 
      return C;
    }
    /// <summary>
    /// Divides a by each stored entry only; positions outside the band stay 0 rather than becoming
    /// a/0.
    /// </summary>
    public static FloatSymBandMatrix operator /( float a, FloatSymBandMatrix A ) 
    {
      FloatSymBandMatrix C = new FloatSymBandMatrix ( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Divide( a, A.Diagonal( i ), C.Diagonal( i ) ); 
      return C;
    }
    /// <summary>
    /// Only stored entries are divided by a; the zeros outside the band stay 0.
    /// </summary>
    public static FloatSymBandMatrix operator /( FloatSymBandMatrix A, float a )
    {
      FloatSymBandMatrix C = new FloatSymBandMatrix ( A.order_, A.halfBandwidth_ );
      for ( int i = 0; i <= C.halfBandwidth_; i++ ) 
        FloatVector.Divide( A.Diagonal( i ), a, C.Diagonal( i ) ); 
      return C;
    }
    #endregion

    // Validation code
    private static LicenseChecker license = new LicenseChecker();
  }
}
