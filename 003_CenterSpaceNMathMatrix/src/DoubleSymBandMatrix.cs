using System;
using System.Text;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Double precision symmetric banded matrix.
  /// </summary>
  /// <remarks>
  /// <a name="NMathMatrixDoubleSymBandMatrix"></a>
  /// <para>
  /// Matrix elements are stored in a <see cref="DoubleVector"/> in the same
  /// manner as the LAPACK storage of symmetric banded matrices, where element
  /// (i, j) is stored as follows:
  /// </para>
  /// <c>
  /// (i, j) = vector[i + halfBandwidth + j * halfBandwidth], j >= i
  ///        = vector[j + halfBandwidth + i * halfBandwidth], j < i
  /// </c>
  /// <para>
  /// Note that the dimension of this vector is (halfBandwidth + 1) * n, which
  /// is less than the dimension of a regular, square matrix, <c>n^2</c>. This
  /// character of compactness makes banded matrices efficient for storage and
  /// algorithms that take advantage of the banded structure of the matrix.
  /// </para>
  /// <para>
  /// A symmetric banded matrix is limited to zero-ing out all diagonals
  /// above and below a central diagonal, including the central diagonal.
  /// The bandwidth of such a matrix must always be an odd number of diagonals.
  /// </para>
  /// </remarks>
  /// 
  /// <seealso cref="DoubleTriDiagMatrix"/>
  /// <seealso cref="DoubleBandMatrix"/>
  /// 
  /// <seealso cref="DoubleMatrix"/>
  /// <seealso cref="DoubleVector"/>
  [Serializable]
  public class DoubleSymBandMatrix :
    ICloneable,
    ISerializable
  {
    // Constructors

    /// <summary>
    /// Constructs an uninitialized DoubleSymBandMatrix of the specified order
    /// and half bandwidth.
    /// </summary>
    /// <param name="order">order of square matrix.</param>
    /// <param name="halfBandwidth">number of diagonals below the main diagonal, i.e. the bandwidth / 2.
    /// </param>
    public DoubleSymBandMatrix( int order, int halfBandwidth )
    {
      // An order below the full bandwidth is rejected, so order 5 allows a half bandwidth of at
      // most 2; a negative half bandwidth passes this check.
      if ( order < 2 * halfBandwidth + 1 )
      {
        string reason = String.Format( "DoubleSymBandMatrix constructor: number " +
          "of rows, {0}, is less than the bandwidth, {1}.", order, (2 * halfBandwidth + 1) );
        throw new InvalidArgumentException( reason );
      }

      halfBandwidth_ = halfBandwidth;

      order_ = order;

      // One slot per stored diagonal per column: order 6 with half bandwidth 2 needs 6 * 3 = 18
      // elements.
      dataVector_ = new DoubleVector( order_ * (halfBandwidth_ + 1) );
    }

    /// <summary>
    /// Constructs a DoubleSymBandMatrix of the specified order and half
    /// bandwidth with the contents of <paramref name="data"/> as the matrix elements.
    /// </summary>
    /// <param name="order">order of the matrix.</param>
    /// <param name="halfBandwidth">Half bandwidth.</param>
    /// <param name="data">
    /// The <c>DoubleVector</c> containing the matrix elements.
    /// </param>
    public DoubleSymBandMatrix( DoubleVector data, int order, int halfBandwidth )
    {
      if ( order < 2 * halfBandwidth + 1 )
      {
        string reason = String.Format( "DoubleSymBandMatrix constructor: number " +
          "of rows, {0}, is less than the bandwidth, {1}.", order, ( 2 * halfBandwidth + 1 ) );
        throw new InvalidArgumentException( reason );
      }

      // A longer vector is accepted, and only its leading order * (halfBandwidth + 1) elements are
      // addressed by the index formula.
      if ( data.Length < order * ( halfBandwidth + 1 ) )
        throw new InvalidArgumentException( "DoubleSymBandMatrix constructor: " +
          "data vector has too few elements." );

      halfBandwidth_ = halfBandwidth;

      order_ = order;

      // The matrix keeps the caller's vector, so writes through either one are seen by the other.
      dataVector_ = data; // make shallow copy of data
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The upper
    /// portion of the symmetric matrix argument is copied into the banded matrix.
    /// </para>
    /// </remarks>
    /// <param name="A">Double precision symmetric matrix to copy.</param>
    /// <param name="halfBandwidth">number of diagonals below the main diagonal, i.e. the bandwidth / 2.
    /// </param>
    public DoubleSymBandMatrix( DoubleMatrix A, int halfBandwidth )
    {
      if ( A.Rows != A.Cols )
        throw new MatrixNotSquareException(
          "DoubleSymBandMatrix constructor: input matrix is not square.", A.Rows, A.Cols );

      if ( A.Rows < 2 * halfBandwidth + 1 )
      {
        string reason = String.Format( "DoubleSymBandMatrix constructor: number " +
          "of rows, {0}, is less than the bandwidth, {1}.", A.Rows, ( 2 * halfBandwidth + 1 ) );
        throw new InvalidArgumentException( reason );
      }

      order_ = A.Rows;

      halfBandwidth_ = halfBandwidth;

      dataVector_ = new DoubleVector( ( halfBandwidth_ + 1 ) * order_ );

      // Copy diagonals to data vector

      Slice dataSlice;

      // Only the diagonal and the superdiagonals are read from A; anything below the diagonal is
      // dropped and read back as the mirror of the upper part.
      for ( int d = 0; d <= halfBandwidth_; d++ )
      {
        dataSlice = DiagonalSlice( d );
        // Each slice is a strided view into dataVector_, so this assignment writes straight into
        // the packed storage.
        dataVector_[dataSlice] = A.Diagonal( d );
      }
    } // end constructor ( DoubleMatrix, int )

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="A">
    /// A DoubleTriDiagMatrix to copy.
    /// </param>
    public DoubleSymBandMatrix( DoubleTriDiagMatrix A )
    {
      if ( A.Rows != A.Cols )
        throw new MatrixNotSquareException(
        "DoubleSymBandMatrix constructor: input matrix is not square.", A.Rows, A.Cols );

      order_ = A.Rows;
      // A tridiagonal matrix has exactly one superdiagonal, so the half bandwidth is fixed at 1
      // and the subdiagonal of A is never read.
      halfBandwidth_ = 1;

      dataVector_ = new DoubleVector( ( halfBandwidth_ + 1 ) * order_ );

      // Copy diagonals to data vector
      dataVector_[DiagonalSlice( 0 )] = A.Diagonal( 0 );
      // The order check against the bandwidth is skipped here, so an order-1 or order-2 input is
      // accepted with half bandwidth 1.
      dataVector_[DiagonalSlice( 1 )] = A.Diagonal( 1 );
    } // end constructor ( DoubleTriDiagMatrix )

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="A">
    /// A DoubleBandMatrix to copy.
    /// </param>
    public DoubleSymBandMatrix( DoubleBandMatrix A )
    {
      if ( A.Rows != A.Cols )
        throw new MatrixNotSquareException(
        "DoubleSymBandMatrix constructor: input matrix is not square.", A.Rows, A.Cols );

      order_ = A.Rows;

      // The half bandwidth comes from the upper bandwidth only; the lower diagonals of A are
      // ignored, and no order check against the bandwidth is made.
      halfBandwidth_ = A.UpperBandwidth;

      dataVector_ = new DoubleVector( ( halfBandwidth_ + 1 ) * order_ );

      // Copy diagonals to data vector

      Slice dataSlice;

      for ( int d = 0; d <= halfBandwidth_; d++ )
      {
        dataSlice = DiagonalSlice( d );
        dataVector_[dataSlice] = A.Diagonal( d );
      }
    } // end constructor ( DoubleBandMatrix )

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    public DoubleSymBandMatrix( SerializationInfo si, StreamingContext ctx )
    {
      // The names read here must match the ones written in GetObjectData, and the data vector
      // reads its own entries from the same SerializationInfo.
      halfBandwidth_ = (int)si.GetValue( HalfBandwidthName, typeof( int ) );

      order_ = (int)si.GetValue( OrderName, typeof( int ) );

      dataVector_ = new DoubleVector( si, ctx );
    } // end constructor ( SerializationInfo, StreamingContext )

    /// <summary>
    /// The number of rows.
    /// </summary>
    public int Rows
    {
      get { return order_; }
    }

    /// <summary>
    /// The number of columns.
    /// </summary>
    public int Cols
    {
      get { return order_; }
    }

    /// <summary>
    /// The order of the symmetricmatrix
    /// </summary>
    public int Order
    {
      get { return order_; }
    }

    /// <summary>
    /// The number of superdiagnoal diagnoals, i.e. half the bandwidth.
    /// </summary>
    public int HalfBandwidth
    {
      get { return halfBandwidth_; }
    }

    /// <summary>
    /// The number of diagonals with nonzero elements, i.e. two times the half bandwidth plus 1.
    /// </summary>
    public int Bandwidth
    {
      get { return 2 * halfBandwidth_ + 1; }
    }

    /// <summary>
    /// The underlying data vector.
    /// </summary>
    public DoubleVector DataVector
    {
      get { return dataVector_; }
    }

    /// <summary>
    /// Row/column indexer.
    /// </summary>
    public double this[int row, int col]
    {
      get
      {
        // Only the upper bounds are tested; a negative index is not caught here.
        if ( row >= order_ || col >= order_ )
        {
          string reason = String.Format( "({0},{1}) is out of bounds.", row, col );
          throw new IndexOutOfRangeException( reason );
        }
        // Elements outside the band are implied zeros with no storage, so they are returned
        // without touching the data vector.
        if ( col - row > halfBandwidth_ || row - col > halfBandwidth_ )
          return 0.0;
        else
          return dataVector_[DataIndex( row, col )];
      }
      set
      {
        if ( row >= order_ || col >= order_ )
        {
          string reason = String.Format( "({0},{1}) is out of bounds.", row, col );
          throw new IndexOutOfRangeException( reason );
        }

        if ( col - row > halfBandwidth_ || row - col > halfBandwidth_ )
        {
          // Writing zero outside the band is allowed because it already holds; any other value
          // cannot be stored and throws.
          if ( value != 0.0 )
          {
            string reason = String.Format( "({0},{1}) is outside the bandwidth of the matrix.", row, col );
            throw new NonModifiableElementException( reason );
          }
        }
        else
          dataVector_[DataIndex( row, col )] = value;
      }
    } // end indexer

    /// <summary>
    /// Creates a deep copy of a DoubleSymBandMatrix.
    /// </summary>
    public object Clone()
    {
      // The data vector is cloned first so the new matrix owns separate storage; the constructor
      // alone would share it.
      return new DoubleSymBandMatrix( (DoubleVector)dataVector_.Clone(), order_, halfBandwidth_ );
    }

    /// <summary>
    /// Creates a shallow copy of a DoubleSymBandMatrix; that is, matrix created
    /// does not have it's own allocation in memory.
    /// </summary>
    public DoubleSymBandMatrix ShallowCopy()
    {
      // Shares dataVector_, so element writes on either matrix show in both until DeepenThisCopy
      // is called.
      return new DoubleSymBandMatrix( dataVector_, order_, halfBandwidth_ );
    }

    /// <summary>
    /// Converts a shallow copy into a deep copy.
    /// </summary>
    public void DeepenThisCopy()
    {
      // Replaces the shared vector with a private clone; other matrices still holding the old
      // vector keep it.
      dataVector_ = (DoubleVector)dataVector_.Clone();
    }

    /// <summary>
    /// Returns the upper left portion of symmetric banded matrix not exceeding row <paramref name="k"/> and column <paramref name="k"/>.
    /// </summary>
    /// <param name="k">
    /// number of rows and columns of the leading principal submatrix.
    /// </param>
    public DoubleSymBandMatrix LeadingSubmatrix( int k )
    {
      // The leading k columns occupy the first k * (halfBandwidth + 1) packed elements, so the
      // submatrix is a prefix view sharing storage with this matrix.
      DoubleVector subData = dataVector_[new Slice( 0, k * ( halfBandwidth_ + 1 ) )];
      // k must still be at least the full bandwidth or the constructor throws.
      return new DoubleSymBandMatrix( subData, k, halfBandwidth_ );
    }

    #region Object Overrides

    /// <summary>
    /// Returns a string that represents the current DoubleSymBandMatrix.
    /// </summary>
    public override string ToString()
    {
      return FormatMatrix( false, null );
    }

    /// <summary>
    /// Returns a string that represents the current DoubleSymBandMatrix, using
    /// the specified <paramref name="formatString"/> to format individual elements.
    /// </summary>
    /// <param name="formatString">A standard or custom numeric format string.</param>
    public string ToString( string formatString )
    {
      return FormatMatrix( true, formatString );
    }

    /// <value>
    /// For DoubleSymBandMatrix matricies, indicates whether the current matrix
    /// and the matrix given in the <paramref name="o"/> argument are identical, within some small epsilon.
    /// </value>
    /// <param name="o">The matrix to compare with the current DoubleSymBandMatrix.</param>
    /// <returns>
    /// <see langword="true"/> if the current DoubleSymBandMatrix
    /// and the DoubleSymBandMatrix given by the <paramref name="o"/> argument have
    /// the same dimensions and their corresponding elements are equal within some small epsilon;
    /// otherwise, <see langword="false"/>.
    /// </returns>
    public override bool Equals( object o )
    {
      // An exact type match is required, so a derived type never compares equal to this one.
      if ( o == null || o.GetType() != this.GetType() )
        return false;

      DoubleSymBandMatrix that = (DoubleSymBandMatrix)o;

      // Matrices with the same values but different half bandwidths are unequal, even when the
      // extra diagonals are all zero.
      if ( that.order_ != order_ || that.halfBandwidth_ != halfBandwidth_ )
        return false;

      // Compare diagonals
      for ( int d = 0; d <= halfBandwidth_; d++ )
        if ( Diagonal( d ) != that.Diagonal( d ) )
          return false;

      return true;
    } // end Equals

    public override int GetHashCode()
    {
      int hashcode = 0;

      // Combines per-diagonal hashes with XOR, so two diagonals with equal hashes cancel each
      // other out.
      for ( int d = 0; d <= halfBandwidth_; d++ )
        hashcode ^= Diagonal( d ).GetHashCode();

      hashcode ^= order_;
      hashcode ^= halfBandwidth_;

      return hashcode;
    } // end GetHashCode

    /// <summary>
    /// Gets the specified diagonal of the symmetric banded matrix.
    /// </summary>
    /// <param name="k">The diagonal index, 0, 1, ..., <c>order_-1</c>.</param>
    /// <remarks>
    /// <para>
    /// This is a read only property.
    /// </para>
    /// <para>
    /// Index 0 is the matrix diagonal. Small positive diagonal indices are above
    /// the diagonal, small negative indices are below the diagonal.
    /// </para>
    /// </remarks>
    public DoubleVector Diagonal( int k )
    {
      // By symmetry diagonal -k equals diagonal k, so the sign is dropped.
      k = ( k >= 0 ) ? k : -k;

      if ( k > order_ - 1 )
      {
        string reason = String.Format( "Diagonal {0} exceeds the number of columns {1}",
          k, order_ );
        throw new IndexOutOfRangeException( reason );
      }

      // A diagonal outside the band gets a fresh zero vector of length order - k; writes to it are
      // lost.
      if ( k > halfBandwidth_ )
        return new DoubleVector( order_ - k );  // zeroed out diagonal

      // Returns a view into the packed storage, so writes to the result change this matrix.
      return dataVector_[DiagonalSlice( k )];
    } // end DoubleVector Diagonal

    /// <summary>
    /// Gets the matrix's main diagonal.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This is a read only property.
    /// </para>
    /// </remarks>
    public DoubleVector Diagonal()
    {
      return Diagonal( 0 );
    }

    // ISerialization methods

    /// <summary>
    /// Implements <see cref="ISerializable.GetObjectData"/>.
    /// </summary>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // Header values are written before the data vector so the deserialization constructor can
      // read them by name in any order.
      si.AddValue( HalfBandwidthName, halfBandwidth_, halfBandwidth_.GetType() );
      si.AddValue( OrderName, order_, order_.GetType() );
      dataVector_.GetObjectData( si, ctx );
    } // end GetObjectData

    #endregion Object Overrides

    #region Public Methods

    /// <summary>
    /// Changes the order of the matrix.
    /// </summary>
    /// <param name="order">The new order of the matrix.</param>
    /// <remarks>
    /// <para>
    /// If <paramref name="order"/> is greater than the current order
    /// then new row/column are added at the bottom of the matrix.
    /// </para>
    /// <para>
    /// If <paramref name="order"/> is smaller than the current order
    /// then the original elements are truncated to fit in the
    /// new matrix.  The elements that are preserved are at the top of
    /// the matrix.
    /// </para>
    /// <para>
    /// The half bandwidth is not changed.
    /// </para>
    /// </remarks>
    public void Resize( int order )
    {
      // Throws if the new order is below the current bandwidth, since the constructor checks it.
      DoubleSymBandMatrix newMat = new DoubleSymBandMatrix( order, halfBandwidth_ );

      DoubleVector newDiag, oldDiag;
      Slice leading = new Slice( 0, 1 );
      Slice all = Slice.All;

      for ( int i = 0; i <= halfBandwidth_; i++ )
      {
        newDiag = newMat.Diagonal( i );
        oldDiag = Diagonal( i );

        // When shrinking, the leading part of each old diagonal is kept; when growing, the old
        // diagonal fills the start and the rest stays zero.
        if ( newDiag.Length <= oldDiag.Length )
        {
          leading.Set( 0, newDiag.Length, 1 );
          newDiag[all] = oldDiag[leading];
        }
        else
        {
          leading.Set( 0, oldDiag.Length, 1 );
          newDiag[leading] = oldDiag[all];
        }
      }

      // Storage is swapped before order_ changes, so the indexer and DiagonalSlice use the new
      // size together.
      dataVector_ = newMat.dataVector_;
      order_ = order;
    } // end void Resize( int )

    /// <summary>
    /// Changes the order and half bandwidth of the matrix.
    /// </summary>
    /// <param name="order">The new order of the matrix.</param>
    /// <param name="halfBandwidth">The new half bandwidth of the matrix.</param>
    /// <remarks>
    /// <para>
    /// If <paramref name="order"/> is greater than the current order
    /// then new row/column are added at the bottom of the matrix.
    /// </para>
    /// <para>
    /// If <paramref name="order"/> is smaller than the current order
    /// then the original elements are truncated to fit in the
    /// new matrix.  The elements that are preserved are at the top of
    /// the matrix.
    /// </para>
    /// <para>
    /// Each underlying diagonal of the banded matrix is copied to the new size.
    /// </para>
    /// </remarks>
    public void Resize( int order, int halfBandwidth )
    {
      // The new half bandwidth must fit the new order or this throws before any state changes.
      DoubleSymBandMatrix newMat = new DoubleSymBandMatrix( order, halfBandwidth );

      // Only diagonals present in both the old and new layouts are copied; new outer diagonals
      // start as zero and dropped ones are discarded.
      int common_halfBandwidth = ( halfBandwidth < halfBandwidth_ ) ? halfBandwidth : halfBandwidth_;

      DoubleVector newDiag, oldDiag;
      Slice leading = new Slice( 0, 1 );
      Slice all = Slice.All;

      for ( int i = 0; i <= common_halfBandwidth; i++ )
      {
        newDiag = newMat.Diagonal( i );
        oldDiag = Diagonal( i );

        if ( newDiag.Length <= oldDiag.Length )
        {
          leading.Set( 0, newDiag.Length, 1 );
          newDiag[all] = oldDiag[leading];
        }
        else
        {
          leading.Set( 0, oldDiag.Length, 1 );
          newDiag[leading] = oldDiag[all];
        }
      }

      dataVector_ = newMat.dataVector_;
      order_ = order;
      // All three fields are replaced together because DataIndex and DiagonalSlice depend on
      // halfBandwidth_ and order_ matching the storage length.
      halfBandwidth_ = halfBandwidth;
    }

    #endregion Public Methods

    #region Members

    #region Utility Methods

    /// <summary>
    /// Implements ToString(),and ToString(string).
    /// </summary>
    /// <param name="useFormatString">
    /// Use the specified <paramref name="formatString"/> if
    /// <see langword="true"/>; otherwise ignore the format string.
    /// </param>
    /// <param name="formatString">
    /// A standard or custom numeric format string.  If
    /// <paramref name="useFormatString"/> is <see langword="false"/>, then
    /// this parameter is ignored.
    /// </param>
    private string FormatMatrix( bool useFormatString, string formatString )
    {
      double zero = 0;
      StringBuilder sb = new StringBuilder();
      // The header shows the half bandwidth, then order x order; the third argument is unused by
      // the format string.
      string header = String.Format( "{0} {1}x{1} [ ", halfBandwidth_, order_, order_ );
      sb.Append( header );

      for ( int r = 0; r < order_; r++ )
      {
        for ( int c = 0; c < order_; c++ )
        {
          // Out-of-band positions print zero, so the full order x order grid appears, not only the
          // band.
          if ( c - r > halfBandwidth_ || r - c > halfBandwidth_ )
            if ( useFormatString )
              sb.Append( zero.ToString( formatString ) );
            else
              sb.Append( zero );
          else
            if ( useFormatString )
            sb.Append( dataVector_[DataIndex( r, c )].ToString( formatString ) );
          else
            sb.Append( dataVector_[DataIndex( r, c )] );

          sb.Append( ' ' );

          // An extra space marks the end of each row except the last.
          if ( c == order_ - 1 && r < order_ - 1 ) sb.Append( ' ' );
        }
      }

      sb.Append( ']' );

      return sb.ToString();
    } // end string FormatMatrix

    /// <summary>
    /// Gets the data vector index for the specified matrix element.
    /// </summary>
    /// <param name="r">The matrix' row index for the element of interest, r = 0,1,...,<c>Rows</c>-1.</param>
    /// <param name="c">The matrix' column index for the element of interest,	c = 0,1,...,<c>Cols</c>-1.</param>
    private int DataIndex( int r, int c )
    {
      // Only the upper triangle is stored, so (r, c) with c < r is swapped to its mirror (c, r);
      // for half bandwidth 2, (1, 3) maps to 1 + 2 + 3 * 2 = 9.
      if ( c >= r )
        return ( r + halfBandwidth_ + c * ( halfBandwidth_ ) );
      else
        return ( c + halfBandwidth_ + r * ( halfBandwidth_ ) );
    }

    /// <summary>
    /// Checks whether the given row and column counts both equal the
    /// order of the matrix.
    /// </summary>
    /// <param name="r">The number of rows.</param>
    /// <param name="c">The number of columns.</param>
    private bool CheckSize( int r, int c )
    {
      if ( ( order_ ) != r ||
           ( order_ ) != c )
        return false;
      else
        return true;
    } // end bool CheckSize

    /// <summary>
    /// Returns a slice that maps into the data vector.
    /// </summary>
    /// <param name="k">Which diagonal.</param>
    /// <remarks>The number returned by the function will have the proper
    /// length for a vector representing a single diagonal of the matrix.</remarks>
    /// <returns>Slice</returns>
    private Slice DiagonalSlice( int k )
    {
      k = ( k >= 0 ) ? k : -k;

      if ( k > halfBandwidth_ )
      {
        string reason =
          String.Format( "Diagonal {0} exceeds the upper bandwidth {1}",
          k, halfBandwidth_ );
        throw new IndexOutOfRangeException( reason );
      }

      // Diagonal k starts at (0, k) and steps one column, halfBandwidth + 1 elements, at a time;
      // with half bandwidth 2, diagonal 1 starts at 4 with stride 3.
      return new Slice( DataIndex( 0, k ), order_ - k, halfBandwidth_ + 1 );
    } // end Slice DiagonalSlice( int )

    #endregion Utility Methods

    #region Unary Methods

    /// <summary>
    /// Returns transpose of the symmetric banded matrix, which is the current matrix.
    /// </summary>
    public DoubleSymBandMatrix Transpose()
    {
      // A symmetric matrix equals its transpose, so this returns the same instance and shares
      // storage.
      return this;
    }

    /// <summary>
    /// Returns negation of a matrix.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to negate.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the negation of the corresponding
    /// elements of the matrix argument: <c>D[i,j] = -A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Negate( DoubleSymBandMatrix A )
    {
      // Always builds a new matrix through the unary minus operator.
      return -A;
    }
    #endregion Unary Methods

    #region Binary Methods

    /// <summary>
    /// Returns element by element addition of two DoubleSymBandMatricies.
    /// </summary>
    /// <param name="A">One of the DoubleSymBandMatricies to add.</param>
    /// <param name="B">The other DoubleSymBandMatrix to add.</param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element additions
    /// of the matrix arguments: <c>D[i,j] = A[i,j] + B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Add( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      return A + B;
    }

    /// <summary>
    /// Returns scalar addition to matrix.
    /// </summary>
    /// <param name="a">
    /// The double-precision scalar to add to each element of the matrix.
    /// </param>
    /// <param name="A">
    /// The DoubleSymBandMatrix to add <paramref name="a"/>
    /// to.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar addition result
    /// of the scalar and matrix arguments:
    /// <c>D[i,j] = a + A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Add( double a, DoubleSymBandMatrix A )
    {
      return a + A;
    }

    /// <summary>
    /// Returns scalar addition to matrix.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to add <paramref name="a"/>
    /// to.
    /// </param>
    /// <param name="a">
    /// The double-precision scalar to add to each element of the matrix.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar addition result
    /// of the matrix and scalar arguments:
    /// <c>D[i,j] = A[i,j] + a</c>.
    /// </returns>
    public static DoubleSymBandMatrix Add( DoubleSymBandMatrix A, double a )
    {
      return A + a;
    }
    ///  <summary>
    ///  Subtracts one matrix from another, element by element.
    ///  </summary>
    ///  <param name="A">
    ///  DoubleSymBandMatrix to subtract from.
    ///  </param>
    ///  <param name="B">
    ///  DoubleSymBandMatrix to subtract.
    ///  </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element subtraction
    /// of matrix arguments: <c>C[i,j] = A[i,j] - B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Subtract(
      DoubleSymBandMatrix A,
      DoubleSymBandMatrix B )
    {
      return A - B;
    }

    ///  <summary>
    ///  Scalar subtraction from a DoubleSymBandMatrix.
    ///  </summary>
    ///  <param name="a">
    ///  A double scalar to subtract <paramref name="A"/> from.
    ///  </param>
    ///  <param name="A">
    ///  DoubleSymBandMatrix to subtract <paramref name="a"/> from.
    ///  </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the matrix minus scalar
    /// subtraction result of the matrix and scalar arguments:
    /// <c>B[i,j] = a - A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Subtract( double a, DoubleSymBandMatrix A )
    {
      return a - A;
    }

    ///  <summary>
    ///  DoubleSymBandMatrix scalar subtraction.
    ///  </summary>
    ///  <param name="A">
    ///  DoubleSymBandMatrix to subtract <paramref name="a"/>  from.
    ///  </param>
    ///  <param name="a">
    ///  A double scalar to subtract from <paramref name="A"/>.
    ///  </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the matrix minus scalar
    /// subtraction result of the matrix and scalar arguments:
    /// <c>B[i,j] = A[i,j] - a</c>.
    /// </returns>
    public static DoubleSymBandMatrix Subtract( DoubleSymBandMatrix A, double a )
    {
      return A - a;
    }

    /// <summary>
    /// Returns element by element multiplication of two DoubleSymBandMatricies.
    /// </summary>
    /// <param name="A">One of the DoubleSymBandMatricies to multiply.</param>
    /// <param name="B">The other DoubleSymBandMatrix to multiply.</param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element multiplication
    /// of the matrix arguments: <c>D[i,j] = A[i,j] * B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Multiply( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      return A * B;
    }
    ///  <summary>
    ///  Scalar multiplication of a DoubleSymBandMatrix.
    ///  </summary>
    ///  <param name="a">
    ///  A double scalar to multiply with <paramref name="A"/>.
    ///  </param>
    ///  <param name="A">
    ///   DoubleSymBandMatrix to multiple with <paramref name="a"/>.
    ///  </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are product of the scalar <paramref name="a"/>
    /// and matrix arguments:
    /// <c>B[i,j] = a * A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Multiply( double a, DoubleSymBandMatrix A )
    {
      return a * A;
    }

    ///  <summary>
    ///  Multiplies matrix by scalar.
    ///  </summary>
    ///  <param name="A">
    ///  DoubleSymBandMatrix to multiple with <paramref name="a"/>
    ///  </param>
    ///  <param name="a">
    ///  Scalar to multiple by <paramref name="A"/>.
    ///  </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are product of the matrix <paramref name="A"/>
    /// and scalar <paramref name="a"/> argument:
    /// <c>B[i,j] = A[i,j] * a</c>.
    /// </returns>
    public static DoubleSymBandMatrix Multiply( DoubleSymBandMatrix A, double a )
    {
      return A * a;
    }

    /// <summary>
    /// Returns element by element division of two DoubleSymBandMatricies.
    /// </summary>
    /// <param name="A">DoubleSymBandMatrix to divide by <paramref name="B"/>.</param>
    /// <param name="B">DoubleSymBandMatrix to divide into <paramref name="A"/>.</param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element division
    /// of the matrix arguments: <c>D[i,j] = A[i,j] / B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Divide( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      return A / B;
    }

    /// <summary>
    /// Returns scalar division of a matrix by a double.
    /// </summary>
    /// <param name="a">
    /// The scalar <c>double</c> to divide each element of <paramref name="A"/> by.
    /// </param>
    /// <param name="A">
    /// The DoubleSymBandMatrix to divide by the scalar <paramref name="a"/>.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar and matrix division
    /// of the matrix arguments: <c>D[i,j] = a / A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix Divide( double a, DoubleSymBandMatrix A )
    {
      return a / A;
    }

    /// <summary>
    /// Returns scalar division of a matrix by a double.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to divide by the scalar <paramref name="a"/>.
    /// </param>
    /// <param name="a">
    /// The double-precision scalar to divide <paramref name="A"/> by.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar and matrix division
    /// of the matrix arguments: <c>D[i,j] = A[i,j] / a</c>.
    /// </returns>
    public static DoubleSymBandMatrix Divide( DoubleSymBandMatrix A, double a )
    {
      return A / a;
    }
    #endregion Binary Methods

    #region Operators

    /// <summary>
    /// Implicit conversion of symmetric banded matrix to a DoubleSymBandMatrix.
    /// </summary>
    /// <param name="A">Symmetric banded matrix to convert.</param>
    /// <returns>
    /// The given symmetric banded matrix as a DoubleSymBandMatrix.
    /// </returns>
    public static implicit operator DoubleSymBandMatrix( FloatSymBandMatrix A )
    {
      // The cast converts the single-precision vector, and the result uses the converted vector as
      // its storage.
      return new DoubleSymBandMatrix( (DoubleVector)A.DataVector, A.Order, A.HalfBandwidth );
    }

    /// <summary>
    /// Unary plus, applied to a matrix, returns the matrix argument
    /// </summary>
    /// <param name="A">Matrix to be operated on.</param>
    /// <returns>A copy of the current matrix.</returns>
    public static DoubleSymBandMatrix operator +( DoubleSymBandMatrix A )
    {
      // Returns the same instance, not a copy, so changes to the result change A.
      return A;
    }

    /// <summary>
    /// Overload of unary minus, to negate a matrix.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to negate.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the negation of the corresponding
    /// elements of the matrix argument: <c>D[i,j] = -A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator -( DoubleSymBandMatrix A )
    {
      // The result has the same order and half bandwidth as A.
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      for ( int i = 0; i < A.order_; i++ )
      {
        for ( int j = 0; j < A.order_; j++ )
        {
          // Out-of-band elements are skipped since the result already holds zeros there.
          if ( j - i > A.halfBandwidth_ || i - j > A.halfBandwidth_ )
            continue;
          else
            result[i, j] = -A[i, j];
        }
      }

      return result;
    } // end unary minus

    /// <summary>
    /// Determines whether two DoubleSymBandMatrices have the same dimensions
    /// and elements.
    /// </summary>
    /// <param name="A">First DoubleSymBandMatrix to compare.</param>
    /// <param name="B">Second DoubleSymBandMatrix to compare.</param>
    /// <returns>
    /// <see langword="true"/> if the DoubleSymBandMatricies are equal, otherwise
    /// <see langword="false"/>.
    /// </returns>
    public static bool operator ==( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      // Equal if they are both null, or both not null and the o.Equals(this)
      if ( (object)A == null )
        return (object)B == null;

      // A is not null here, and Equals handles a null B by returning false.
      return A.Equals( B );
    } // end comparison equals operator

    /// <summary>
    /// Determines whether two DoubleSymBandMatrices have the same dimensions
    /// and elements.
    /// </summary>
    /// <param name="A">First DoubleSymBandMatrix to compare.</param>
    /// <param name="B">Second DoubleSymBandMatrix to compare.</param>
    /// <returns>
    /// <see langword="true"/> if the DoubleSymBandMatricies are not equal, otherwise
    /// <see langword="false"/>.
    /// </returns>
    public static bool operator !=( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      return !( A == B );
    }

    /// <summary>
    /// Element by element addition of two DoubleSymBandMatricies.
    /// </summary>
    /// <param name="A">One of the DoubleSymBandMatricies to add.</param>
    /// <param name="B">The other DoubleSymBandMatrix to add.</param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element additions
    /// of the matrix arguments: <c>C[i,j] = A[i,j] + B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator +( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      // Only the orders must match; the half bandwidths may differ.
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Adding symmetric banded matrices",
          A.order_, A.order_,
          B.order_, B.order_ );

      // Create a DoubleSymBandMatrix with bandwidth of A or B, whichever is larger.
      // Then, calculate the sum of those diagonals shared by both and assign the
      // results of the other diagonals from the diagonal with the larger bandwidth
      // to the sum.

      DoubleSymBandMatrix wide;
      DoubleSymBandMatrix narrow;

      // wide holds the operand with the larger half bandwidth and narrow the one
      // with the smaller.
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

      // The sum takes the larger half bandwidth so no diagonal of either operand is lost.
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, wide.halfBandwidth_ );

      int d;
      Slice all = Slice.All;

      // Shared diagonals are summed into the result's views; the outer ones come only from the
      // wider operand, since the other is zero there.
      for ( d = 0; d <= result.halfBandwidth_; d++ )
        if ( d <= narrow.halfBandwidth_ )
          DoubleVector.Add( A.Diagonal( d ), B.Diagonal( d ), result.Diagonal( d ) );
        else
          result.Diagonal( d )[all] = wide.Diagonal( d );

      return result;
    } // end DoubleSymBandMatrix operator +( DoubleSymBandMatrix, DoubleSymBandMatrix )

    /// <summary>
    /// Scalar addition of a DoubleSymBandMatrix.
    /// </summary>
    /// <param name="a">
    /// The double-precision scalar to add to each element of
    /// <paramref name="A"/>.
    /// </param>
    /// <param name="A">
    /// The DoubleSymBandMatrix to add the scalar <paramref name="a"/> by.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements the sum of the scalar and matrix arguments:
    /// <c>B[i,j] = a + A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator +( double a, DoubleSymBandMatrix A )
    {
      // The scalar is added only to stored diagonals, so elements outside the band stay zero, not
      // a.
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Add( a, A.Diagonal( d ), result.Diagonal( d ) );

      return result;
    } // end scalar + operator

    /// <summary>
    /// Matrix scalar addition.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to add to the scalar <paramref name="a"/>.
    /// </param>
    /// <param name="a">
    /// The double scalar to add by <paramref name="A"/>.
    /// </param>
    /// <remarks>This (DRY) implementation simply reverses the arguments
    /// and passes control to the other method.</remarks>
    public static DoubleSymBandMatrix operator +( DoubleSymBandMatrix A, double a )
    {
      // Scalar addition commutes, so this forwards to the other operator.
      return a + A;
    } // end matrix + scalar operator

    /// <summary>
    /// Element by element subtraction.
    /// </summary>
    /// <param name="A">
    /// DoubleSymBandMatrix to subtract from.
    /// </param>
    /// <param name="B">
    /// DoubleSymBandMatrix to subtract.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element subtraction
    /// of matrix arguments: <c>C[i,j] = A[i,j] - B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator -(
      DoubleSymBandMatrix A,
      DoubleSymBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Subtracting symmetric banded matrices",
          A.order_, A.order_,
          B.order_, B.order_ );

      // Create a DoubleSymBandMatrix with bandwidth of A or B, whichever is larger.
      // Then, calculate the difference of those diagonals shared by both and assign the
      // results or if B has the larger bandwidth, the negative of these values to the
      // other diagonal values.

      DoubleSymBandMatrix wide;
      DoubleSymBandMatrix narrow;

      bool negate;

      // When B is the wider operand, its outer diagonals enter the difference negated, as 0 - B.
      if ( A.halfBandwidth_ >= B.halfBandwidth_ )
      {
        wide = A;
        narrow = B;
        negate = false;
      }
      else
      {
        wide = B;
        narrow = A;
        negate = true;
      }

      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, wide.halfBandwidth_ );

      int d;
      Slice all = Slice.All;

      // Shared diagonals are subtracted element-wise; the outer ones come only from the wider
      // operand.
      for ( d = 0; d <= result.halfBandwidth_; d++ )
        if ( d <= narrow.halfBandwidth_ )
          DoubleVector.Subtract( A.Diagonal( d ), B.Diagonal( d ), result.Diagonal( d ) );
        else
        {
          DoubleVector wideDiag = wide.Diagonal( d );
          DoubleVector resultDiag = result.Diagonal( d );

          if ( negate )
          {
            for ( int i = 0; i < wideDiag.Length; i++ )
              resultDiag[i] = -wideDiag[i];
          }
          else
            resultDiag[all] = wideDiag;
        }

      return result;
    } // end DoubleSymBandMatrix operator -( DoubleSymBandMatrix, DoubleSymBandMatrix )

    /// <summary>
    /// Scalar subtraction with a DoubleSymBandMatrix.
    /// </summary>
    /// <param name="a">
    /// The double to subtract <paramref name="A"/>.
    /// </param>
    /// <param name="A">
    /// The DoubleSymBandMatrix to subtract the scalar <paramref name="a"/> from.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar and matrix subtraction result
    /// of the scalar and matrix argumentsm <c>B[i,j] = a - A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator -( double a, DoubleSymBandMatrix A )
    {
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      // Out-of-band elements stay zero, not a, because only stored diagonals are written.
      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Subtract( a, A.Diagonal( d ), result.Diagonal( d ) );

      return result;
    } // end scalar - operator

    /// <summary>
    /// Matrix scalar subtraction.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix argument.
    /// </param>
    /// <param name="a">
    /// DoubleSymBandMatrix scalar subtraction from <paramref name="A"/>.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are matrix and scalar subtraction result
    /// of the matrix and scalar arguments:
    /// returns <c>B[i,j] = A[i,j] - a</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator -( DoubleSymBandMatrix A, double a )
    {
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Subtract( A.Diagonal( d ), a, result.Diagonal( d ) );

      return result;
    } // end matrix - scalar operator

    /// <summary>
    /// Element by element multiply of two DoubleSymBandMatrices.
    /// </summary>
    /// <param name="A">
    /// DoubleSymBandMatrix to multiply element by element.
    /// </param>
    /// <param name="B">
    /// DoubleSymBandMatrix to multiply element by element.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element multiplication
    /// of the matrix arguments: <c>C[i,j] = A[i,j] * B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator *( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Multiplying banded matrices",
          A.order_, A.order_,
          B.order_, B.order_ );

      // Create a DoubleSymBandMatrix with bandwidth of A or B, whichever is smaller.
      // Then, calculate the product of those diagonals shared by both

      int hbw = ( A.halfBandwidth_ < B.halfBandwidth_ ) ? A.halfBandwidth_ : B.halfBandwidth_;

      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, hbw );

      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Multiply( A.Diagonal( d ), B.Diagonal( d ), result.Diagonal( d ) );

      return result;
    } // end matrix * matrix operator

    /// <summary>
    /// Scalar multiplication of a DoubleSymBandMatrix.
    /// </summary>
    /// <param name="a">
    /// The double-precision scalar to multiply <paramref name="A"/> by.
    /// </param>
    /// <param name="A">
    /// The DoubleSymBandMatrix to multiply the scalar <paramref name="a"/> by.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar multiplication result of the
    /// scalar and matrix arguments: <c>B[i,j] = a * A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator *( double a, DoubleSymBandMatrix A )
    {
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Multiply( a, A.Diagonal( d ), result.Diagonal( d ) );

      return result;
    } // end scalar * operator

    /// <summary>
    /// Matrix and scalar multiplication.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to multiply by the scalar <paramref name="a"/>.
    /// </param>
    /// <param name="a">
    /// The double-precision scalar to multiply <paramref name="A"/> by.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the matrix and scalar multiplication
    /// result: <c>B[i,j] = A[i,j] * a</c>.
    /// </returns>
    /// <remarks>This (DRY) implementation simply reverses the arguments
    /// and passes control to the other method.</remarks>
    public static DoubleSymBandMatrix operator *( DoubleSymBandMatrix A, double a )
    {
      return a * A;
    } // end matrix * scalar operator

    /// <summary>
    /// Element by element division of DoubleSymBandMatrices.
    /// </summary>
    /// <param name="A">
    /// DoubleSymBandMatrix to divide by <paramref name="B"/>.
    /// </param>
    /// <param name="B">
    /// DoubleSymBandMatrix to divide into <paramref name="A"/>.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the element by element division
    /// of the matrix arguments: <c>C[i,j] = A[i,j] / B[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator /( DoubleSymBandMatrix A, DoubleSymBandMatrix B )
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException( "Dividing banded matrices",
          A.order_, A.order_,
          B.order_, B.order_ );

      // Where B is zero but A is not, the quotient has no finite value, so A may not be wider than
      // B.
      if ( A.halfBandwidth_ > B.halfBandwidth_ )
        throw new MismatchedSizeException( "Dividing banded matrices, incompatible bandwidths" );

      // Only in-band elements are divided; out-of-band 0/0 elements are left as zeros.
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Divide( A.Diagonal( d ), B.Diagonal( d ), result.Diagonal( d ) );

      return result;
    } // end matrix / matrix operator

    /// <summary>
    /// Scalar division of a DoubleSymBandMatrix.
    /// </summary>
    /// <param name="a">
    /// The double-precision scalar to divide each element of <paramref name="A"/> by.
    /// </param>
    /// <param name="A">
    /// The DoubleSymBandMatrix to divide by the scalar <paramref name="a"/>.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the scalar division result of the
    /// scalar and matrix arguments: <c>B[i,j] = a / A[i,j]</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator /( double a, DoubleSymBandMatrix A )
    {
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      // Only stored diagonals are divided, so out-of-band elements stay zero, not a divided by
      // zero.
      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Divide( a, A.Diagonal( d ), result.Diagonal( d ) );

      return result;
    } // end scalar / operator

    /// <summary>
    /// Matrix division by a scalar.
    /// </summary>
    /// <param name="A">
    /// The DoubleSymBandMatrix to divide by the scalar <paramref name="a"/>.
    /// </param>
    /// <param name="a">
    /// The double-precision scalar to divide <paramref name="A"/> by.
    /// </param>
    /// <returns>
    /// A DoubleSymBandMatrix whose elements are the matrix division by scalar result
    /// of the matrix and scalar arguments from <c>B[i,j] = A[i,j] / a</c>.
    /// </returns>
    public static DoubleSymBandMatrix operator /( DoubleSymBandMatrix A, double a )
    {
      DoubleSymBandMatrix result = new DoubleSymBandMatrix( A.order_, A.halfBandwidth_ );

      // A zero scalar gives infinities or NaN in the band but leaves out-of-band elements at zero.
      for ( int d = 0; d <= result.halfBandwidth_; d++ )
        DoubleVector.Divide( A.Diagonal( d ), a, result.Diagonal( d ) );

      return result;
    } // end matrix / scalar operator

    #endregion // Operators

    #region Private Members

    /// <summary>
    /// These names are the serialization keys; renaming one breaks reading previously saved data.
    /// </summary>
    private const string HalfBandwidthName = "HalfBandwidth";
    private const string OrderName = "Order";
    private const string DataVectorName = "DataVector";

    // Data Members
    private int halfBandwidth_;
    private int order_;
    private DoubleVector dataVector_;

    #endregion // Private Members

    #endregion // Members
    private static LicenseChecker license = new LicenseChecker();
  } // end DoubleSymBandMatrix
} // end namespace CenterSpace.NMath.Matrix
