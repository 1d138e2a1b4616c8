using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  ///  Dense row-oriented lower triangular complex matrix.
  /// </summary> 
  /// <remarks> 
  /// <para>
  /// The lower triangular matrix is backed by a one-dimensional vector with the 
  /// rows of the lower triangular part stored in sequence (<i>row-major</i> 
  /// packed order).  The indexing methods for matrix element access account for the 
  /// row-orientation.
  /// </para>
  /// </remarks>  
  /// 
  /// <seealso cref="DoubleComplexUpperTriMatrix"/>
  /// <seealso cref="DoubleLowerTriMatrix"/>
  [Serializable]
  public class DoubleComplexLowerTriMatrix : System.ICloneable, System.Runtime.Serialization.ISerializable
  {
    #region Private implementation

    /// <value> 
    /// packed data
    /// </value>

    private DoubleComplexVector dataVector_;

    /// <value> 
    /// dimension of square matrix
    /// </value>
    
    private int order_;
    #endregion

    #region Construction

    /// <summary> 
    /// Create a lower triangular double complex matrix with the specified order.
    /// </summary> 
    /// <param name="order"> 
    /// dimension of square lower triangular matrix 
    /// </param> 
    public DoubleComplexLowerTriMatrix(int order)
    {
      // Packed length is order*(order+1)/2; order 3 gives DataIndex(2,2)+1 = 3+2+1 = 6 elements,
      // and order 0 gives 0 + (-1) + 1 = 0.
      order_ = order;
      dataVector_ = new DoubleComplexVector( DataIndex(order_ - 1, order_ - 1) + 1 );
    }

    /// <summary> 
    /// Create a lower triangular matrix from this double complex vector.
    /// </summary> 
    /// <param name="data">
    /// data to make a lower triangular matrix. 
    /// </param> 
    /// <remarks> 
    /// <para>
    /// For example, 
    /// <code>
    /// DoubleComplexVector vector = new DoubleComplexVector(new double[] {0, 1, 2, 4, 4, 5});
    /// DoubleComplexLowerTriMatrix matrix = new DoubleComplexLowerTriMatrix(vector);
    /// </code>
    /// gives a 3x3 formatted lower triangular matrix, 
    /// <code>
    /// [ 0 0 0 ]
    /// [ 1 2 0 ]
    /// [ 4 4 5 ]
    /// </code>
    /// </para>
    /// 
    /// <para> 
    /// Note that the vector provides backing storage for this matrix -
    /// so changes to the matrix are reflected in the vector and vice versa.
    /// </para>
    /// </remarks> 
    /// 
    /// <exception cref="MatrixNotSquareException"> 
    /// thrown if <paramref name="data"/> can not form a square matrix
    /// </exception> 
    public DoubleComplexLowerTriMatrix(DoubleComplexVector data)
    {
      // The length must be a triangular number; 6 maps to order 3, while 5 yields -1 and is
      // rejected.
      order_ = CalculateSize(data.Length);
      if (order_ == -1)
      {
        string msg = String.Format("Vector of length {0} cannot be made " +
           "into a square triangular matrix.", data.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
      // The vector is kept as is, not copied, so the matrix and the caller's vector share storage.
      dataVector_ = data;
    }

    /// <summary> 
    /// Create a lower triangular matrix from this double complex vector. 
    /// </summary> 
    /// 
    /// <param name="data">
    /// data to make a lower triangular matrix. 
    /// </param> 
    /// 
    /// <param name="order"> 
    /// Dimension of square lower triangular matrix.
    /// </param>
    [CLSCompliant(false)]
    public DoubleComplexLowerTriMatrix(DoubleComplexVector data, int order)
    {
      order_ = order;
      dataVector_ = data;
      // Only a lower bound is checked, so a longer vector is accepted and its trailing elements
      // are never indexed.
      if ( dataVector_.Length < DataIndex(order_ - 1, order_ - 1) + 1 )
      {
        string msg = String.Format("Vector of length {0} cannot be made " +
           "into a square {1}x{1} triangular matrix.",dataVector_.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
    }

    /// <summary>
    /// Takes the vector and order without any length check, so every caller must pass a vector of
    /// at least order*(order+1)/2 elements.
    /// </summary>
    internal DoubleComplexLowerTriMatrix(DoubleComplexVector data, int order, bool check)
    {
        dataVector_ = data;
        order_ = order;
    }

    /// <summary>
    /// Create a lower triangular matrix from a double complex matrix.
    /// </summary>
    /// <param name="A"> 
    /// a square matrix containing the lower triangular elements
    /// </param>
    /// <remarks>
    /// <para>
    /// The return matrix contains the lower triangular part of 
    /// the double complex matrix. 
    /// </para>
    /// <para> 
    /// The upper triangular part of the matrix is ignored, and a new matrix 
    /// is created. Therefore, the created matrix will usually not equal 
    /// the given matrix. 
    /// </para> 
    /// </remarks> 
    /// <exception cref="MatrixNotSquareException"> 
    /// thrown if <paramref name="A"/> is not a square matrix
    /// </exception> 
    public DoubleComplexLowerTriMatrix(DoubleComplexMatrix A)
    {
      if( A.Rows != A.Cols )
      {
        string msg = "Non-square matrix cannot be made " +
                     "into a square triangular matrix.";
        throw new MatrixNotSquareException( msg );
      }

      // For a square A this equals n*(n+1)/2; n = 3 gives 3 + 3 = 6.
      dataVector_ = new DoubleComplexVector( A.Rows*(A.Rows-1)/2 + A.Cols );
      order_ = A.Rows;

      int k = 0;
      // Rows outer and columns up to the diagonal inner, so k advances in exactly the row-major
      // packed order that DataIndex computes.
      for( int j = 0; j < A.Rows; j++ )
      {
        for( int i = 0; i <= j; i++ )
          dataVector_[k++] = A[j,i];
      }
    }

    /// <summary>
    /// Create a lower triangular matrix from a double complex matrix.
    /// </summary> 
    /// <param name="A"> 
    /// a <c>DoubleComplexMatrix</c> from which to create this <c>DoubleComplexLowerTriMatrix</c>
    /// </param> 
    /// <param name="order"> 
    /// Dimension (order) of the leading square submatrix used to create the 
    /// lower triangular matrix.
    /// </param>
    /// <remarks> 
    /// <para>
    /// The returned matrix contains the leading square submatrix.  
    /// </para>
    /// <para> 
    /// The upper triangular part of the submatrix and the rest of the given 
    /// matrix are ignored, and a new matrix is created. Therefore, the 
    /// created matrix will not usually equal the given matrix. 
    /// </para> 
    /// </remarks> 
    /// <exception cref="IndexOutOfRangeException"> 
    /// thrown if <paramref name="order"/> exceeds the dimensions of 
    /// <paramref name="A"/>
    /// </exception> 
    public DoubleComplexLowerTriMatrix(DoubleComplexMatrix A, int order)
    {
      // The default order is the smaller dimension, so a non-square A still yields its largest
      // leading square block.
      order_ = A.Rows < A.Cols ? A.Rows : A.Cols;

      // This check runs before the negative test, so any negative order passes it and falls back
      // to the smaller dimension.
      if( order > order_ )
      {
        string msg = String.Format("{0} x {0} leading submatrix is out of bounds.", order);
        throw new IndexOutOfRangeException(msg);
      }

      // A negative order keeps the smaller dimension; zero is honoured and gives an empty matrix.
      if( order >= 0 )
        order_ = order;

      // Same triangular count as DataIndex(order-1, order-1)+1; order 4 gives 6 + 4 = 10.
      dataVector_ = new DoubleComplexVector( order_*(order_-1)/2 + order_ );

      int k = 0;
      for( int j = 0; j < order_; j++ )
      {
        for( int i = 0; i <= j; i++ )
          dataVector_[k++] = A[j,i];
      }
    }

    /// <summary> 
    /// Create a lower triangular matrix from a lower triangular 
    /// hermitian matrix.
    /// </summary> 
    /// <param name="A"> 
    /// the hermitian matrix used to create this 
    /// <c>DoubleComplexLowerTriMatrix</c>
    /// </param> 
    /// 
    public DoubleComplexLowerTriMatrix( DoubleHermitianMatrix A )
    : this( NMathFunctions.Conj(A.DataVector), A.Order )
    {
      // The whole packed vector was conjugated in the chained constructor; conjugating the
      // diagonal again restores the original diagonal values and leaves only the off-diagonal
      // entries conjugated.
      for( int i = 0; i < order_; ++i )
        this[i,i] = NMathFunctions.Conj( this[i,i] );
    }
    #endregion

    #region Construction (helper functions)
    private int CalculateSize(int l)
    {
      // Solves l = n*(n+1)/2 for n: with l = 10, t = 20, floor(sqrt 20) = 4 and 4*5 = 20, so n =
      // 4. Any mismatch means l is not triangular.
      int t = 2*l;
      int n = (int) Math.Floor(Math.Sqrt( t ));
      if ( n*(n+1) == t )
        return n;
      else
        return -1;

    }

    #endregion
    
    #region ISerializable Members
    /// <summary>
    /// These names are part of the serialized form; renaming them breaks reading data written
    /// earlier.
    /// </summary>
    private const string DataName  = "Data";    
    private const string OrderName = "Order";

    /// <summary> 
    /// Deserialize a <c>DoubleComplexLowerTriMatrix</c>.
    /// </summary> 
    /// <param name="si">serialization information</param>
    /// <param name="ctx">streaming context</param>

    public DoubleComplexLowerTriMatrix(System.Runtime.Serialization.SerializationInfo si,
                            System.Runtime.Serialization.StreamingContext ctx)
    {
      // The order is read first because the length check below needs it.
      order_ = (int) si.GetValue(OrderName, typeof(System.Int32));

      // The vector reads its own entries from the same SerializationInfo, matching GetObjectData,
      // which writes the order and then lets the vector add its values.
      dataVector_ = new DoubleComplexVector( si, ctx );

      // As in the public vector constructor, a longer vector is accepted, since GetObjectData
      // writes the whole vector; only a short one is rejected.
      if ( dataVector_.Length < DataIndex(order_ - 1, order_ - 1) + 1 )
      {
        string msg = String.Format("Vector of length {0} cannot be made " +
          "into a square {1}x{1} triangular matrix.", 
          dataVector_.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
    }
    #endregion
    #region Properties

    /// <value> Number of rows in the triangular matrix </value>
    public int Rows
    {
      get { return order_; }
    }

    /// <value> Number of columns in the triangular matrix </value>
    public int Cols
    {
      get { return order_; }
    }

    /// <value> Order of triangular matrix </value>
    public int Order
    {
      get { return order_; }
    }

    /// <value> DoubleComplexVector item used to hold the packed data. </value> 
    [CLSCompliant(false)]
    public DoubleComplexVector DataVector
    {
      get { return dataVector_; }
    }
    #endregion
    #region Indexors

    /// <summary>
    /// Gets or sets the element at the specified position in the matrix.
    /// </summary>
    /// <param name="row">
    /// row index
    /// </param>
    /// <param name="col">
    /// column index
    /// </param>
    /// <value>
    /// The element at the specified row and column of the matrix.
    /// </value>
    public DoubleComplex this[int row,int col]
    {
      get
      {
        // Only the upper bound is tested here.
        if (row >= order_ || col >= order_)
        {
          string msg = String.Format("({0},{1}) is out of bounds.",row,col);
          throw new IndexOutOfRangeException(msg);
        }

        // Elements above the diagonal are not stored and always read as zero.
        if (col > row)
          return (DoubleComplex)0.0;
        else 
          return dataVector_[ DataIndex(row, col) ];
      }

      set
      {
        if (row >= order_ || col >= order_)
        {
          string msg = String.Format("({0},{1}) is out of bounds.",row,col);
          throw new IndexOutOfRangeException(msg);
        }

        // Writing zero above the diagonal is allowed and does nothing, so code that fills a full
        // square matrix still works; any nonzero value there throws.
        if ( col > row )
        {
          if ( value != (DoubleComplex)0.0 )
          {
            string msg = String.Format("({0},{1}) is outside the lower triangular region " +
                                        "of the matrix.", row, col);
            throw new NonModifiableElementException( msg );
          }
        }
        else
          dataVector_[ DataIndex(row, col) ] = value;
      }
    }
    #endregion

    #region Methods

    #region Cloning
    /// <summary>
    /// Creates a copy of this <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary>
    /// <seealso cref="DoubleComplexLowerTriMatrix.DeepenThisCopy"/> 
    /// <seealso cref="DoubleComplexLowerTriMatrix.ShallowCopy"/>     
    public object Clone()
    {      
      // Clones the backing vector, so the copy never shares storage with this matrix.
      return new DoubleComplexLowerTriMatrix((DoubleComplexVector) dataVector_.Clone(), order_, false);
    }

    /// <summary> 
    /// Make this <c>DoubleComplexLowerTriMatrix</c> a deep copy of itself. 
    /// </summary> 
    /// <remarks> 
    /// This method ensures that this <c>DoubleComplexLowerTriMatrix</c> matrix 
    /// has its own storage, so it
    /// is then safe to make modifications to it without affecting some
    /// other matrix.
    /// </remarks> 
    /// 
    /// <seealso cref="DoubleComplexLowerTriMatrix.Clone"/> 
    /// <seealso cref="DoubleComplexLowerTriMatrix.ShallowCopy"/> 
    public void DeepenThisCopy()
    {
      // After this call, storage formerly shared through ShallowCopy, DataVector or the vector
      // constructor is no longer linked to this matrix.
      dataVector_ = (DoubleComplexVector) dataVector_.Clone();
    }

    /// <summary> 
    /// Creates another <c>DoubleComplexLowerTriMatrix</c> that shares the storage for
    /// this <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// <seealso cref="DoubleComplexLowerTriMatrix.Clone"/>
    /// <seealso cref="DoubleComplexLowerTriMatrix.DeepenThisCopy"/>
    public DoubleComplexLowerTriMatrix ShallowCopy()
    {
      // Both matrices use the same vector, so writes through either are visible in the other.
      return new DoubleComplexLowerTriMatrix(dataVector_, order_, false);
    }
    #endregion

    /// <summary> 
    /// Resize this lower triangular matrix. 
    /// </summary> 
    /// <param name="order"> 
    /// desired order of lower triangular matrix.  
    /// </param>
    public void Resize( int order )
    {
      // The order is set before the resize because DataIndex is evaluated with the new order. In
      // row-major packed order the leading rows occupy a fixed prefix of the vector, so growing or
      // shrinking keeps the leading submatrix in place.
      order_ = order;
      dataVector_.Resize( DataIndex(order_ - 1, order_ - 1) + 1 );
    }

    /// <summary> 
    /// Return a new <c>DoubleComplexLowerTriMatrix</c> containing a leading 
    /// <i>k-by-k</i> submatrix of this one. 
    /// </summary> 
    /// <param name="k"> 
    /// dimension of square submatrix  
    /// </param> 

    public DoubleComplexLowerTriMatrix LeadingSubmatrix( int k )
    {
      // Only k larger than the order is rejected.
      if ( k > order_ )
      {
        string msg = String.Format("Cannot make a {0}x{0} submatrix from a {1}x{1} matrix",
             k, order_);
        throw new IndexOutOfRangeException(msg);
      }

      // The leading k rows form the first k*(k+1)/2 packed elements; k = 2 takes positions 0
      // through DataIndex(1,1) = 2, which is 3 elements.
      DoubleComplexVector dv = dataVector_[new Range(0, DataIndex(k-1, k-1))];
      return new DoubleComplexLowerTriMatrix(dv, k, false);
    }

    #region Formatting/Serialization/Etc.

    /// <summary> 
    /// Gets a string representation for this <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// <returns> 
    /// a <c>String</c> that contains a simple representation of the matrix. 
    /// </returns> 
    public override string ToString()
    {
      return FormatMatrix(false, null);
    }

    /// <summary> 
    /// Gets a string representation for this <c>DoubleComplexLowerTriMatrix</c>, 
    /// using the format string provided to format the data items. 
    /// </summary> 
    /// 
    /// <param name="formatString"> 
    /// format string for individual data items of the matrix 
    /// </param> 
    /// <returns> 
    /// a <c>String</c> that contains a simple representation of the matrix. 
    /// </returns> 
    public string ToString(string formatString)
    {
      return FormatMatrix(true, formatString);
    }

    /// <summary> 
    /// Returns whether the specified object is equal to the current object. 
    /// </summary> 
    /// 
    /// <param name="o"> 
    /// the object to compare with the current object.  
    /// </param> 
    /// <returns> 
    /// True if they are equal, False otherwise.   
    /// </returns> 
    public override bool Equals( object o)
    {
      // Exact type match is required, so a derived type never equals this type.
      if( o == null || o.GetType() != this.GetType() ) return false;
        
      DoubleComplexLowerTriMatrix dm = (DoubleComplexLowerTriMatrix) o;

      // Two matrices of different order can have equal packed vectors only when both are empty, so
      // the order is compared first.
      if( dm.order_ != order_ ) return false;

      return dataVector_.Equals( dm.DataVector );
    } 

    /// <summary> 
    /// Provides a hash function for this <c>DoubleComplexLowerTriMatrix</c>.
    /// </summary> 
    /// <returns> 
    /// hash code  
    /// </returns> 
    public override int GetHashCode()
    {
      int hashCode = dataVector_.GetHashCode();
      // Mixing in the order keeps the hash consistent with Equals, which compares the order as
      // well as the data.
      hashCode ^= order_;
      return hashCode;
    }

    
    /// <summary> Serialize a <c>DoubleComplexLowerTriMatrix</c>. </summary>
    /// <param name="si">serialization information</param>
    /// <param name="ctx">streaming context</param>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo si,
                              System.Runtime.Serialization.StreamingContext ctx)
    {
      // The order is written under its own name and the vector adds its own entries, matching the
      // deserialization constructor.
      si.AddValue(OrderName, order_, order_.GetType());
      dataVector_.GetObjectData(si, ctx);
    }


    private string FormatMatrix(bool useFormatString, string formatString)
    {
      // The default DoubleComplex is zero; it is printed for every position above the diagonal.
      DoubleComplex zero = default(DoubleComplex);

      System.Text.StringBuilder mstr = new System.Text.StringBuilder();

      // For order 2 the output looks like "2x2 [ a 0  b c ]", with an extra space after each row
      // except the last.
      string s = string.Format("{0}x{1} [ ",order_, order_);
      mstr.Append(s);

      for( int i = 0; i < order_; i++ )
      {
        for( int j = 0; j < order_; j++ )
        {
          // Each else binds to the nearest if, so this selects the zero value above the diagonal
          // and the stored element on or below it, formatted or not.
          if ( j > i )
            if (useFormatString)
              mstr.Append( zero.ToString(formatString) );
          else
              mstr.Append( zero.ToString() );
          else
            if (useFormatString)
              mstr.Append( dataVector_[ DataIndex(i, j) ].ToString(formatString) );
          else
              mstr.Append( dataVector_[ DataIndex(i, j) ] );

          mstr.Append(' ');
          if ( j == order_-1 && i < order_-1 )
            mstr.Append(' ');
        }
      }

      mstr.Append(']');
      return mstr.ToString();
    }


    #endregion

    #region Conversion

    /// <summary> 
    /// Gets an upper triangular matrix whose elements are the 
    /// transpose of the elements of <c>this</c> lower 
    /// triangular matrix.
    /// </summary>
    /// <returns>
    /// the transpose of <c>this</c> lower triangular matrix.
    /// </returns>
    public DoubleComplexUpperTriMatrix Transpose()
    {
        // Lower packing by rows lists the same elements in the same sequence as upper packing by
        // columns, so the transpose reuses the vector without copying and shares storage with this
        // matrix.
        return new DoubleComplexUpperTriMatrix(dataVector_, order_, false);
    }

    #endregion

    private int DataIndex( int r, int c )
    {
      // Row r begins after the r*(r+1)/2 elements of the rows above it; (2,1) maps to 3 + 1 = 4.
      return r*(r+1)/2 + c;
    }
 
    #endregion

    #region Static Methods

    /// <summary> 
    /// Returns a <c>DoubleComplexLowerTriMatrix</c> whose elements 
    /// are the negation of the elements in the original 
    /// <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// 
    /// <param name="A"> 
    /// the <c>DoubleComplexLowerTriMatrix</c> to negate  
    /// </param> 
    /// 
    /// <returns> 
    /// negation of the given <c>DoubleComplexLowerTriMatrix</c>  
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Negate(DoubleComplexLowerTriMatrix A)
    {
      return -A;
    }


    /// <summary> 
    /// Returns the sum of two <c>DoubleComplexLowerTriMatrix</c>'s. 
    /// </summary> 
    /// 
    /// <param name="A"> 
    /// first <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="B"> 
    /// second <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    /// <returns> 
    /// sum of the two matrices 
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Add(DoubleComplexLowerTriMatrix A,
                                          DoubleComplexLowerTriMatrix B)
    {
      return A + B;
    }


    /// <summary> 
    /// Returns the sum of a <c>DoubleComplexLowerTriMatrix</c> and a 
    /// <c>DoubleComplex</c>. 
    /// </summary> 
    /// <param name="A"> 
    /// the <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="s"> 
    /// the scalar <c>DoubleComplex</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// sum of the specified matrix and scalar
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Add( DoubleComplexLowerTriMatrix A, DoubleComplex s )
    {
      return A + s;
    }


    /// <summary> 
    /// Returns the sum of a <c>DoubleComplex</c> and a 
    /// <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// <param name="s"> 
    /// the scalar <c>DoubleComplex</c> 
    /// </param> 
    /// <param name="A"> 
    /// the <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// sum of the specified scalar and matrix
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Add( DoubleComplex s, DoubleComplexLowerTriMatrix A )
    {
      return A + s;
    }


    /// <summary> 
    /// Returns the difference of two <c>DoubleComplexLowerTriMatrix</c>'s. 
    /// </summary> 
    /// 
    /// <param name="A"> 
    /// first <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="B"> 
    /// second <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    /// <returns> 
    /// difference of the two matrices 
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Subtract( DoubleComplexLowerTriMatrix A,
                                                 DoubleComplexLowerTriMatrix B)
    
    {
      return A - B;
    }


    /// <summary> 
    /// Returns the difference of a <c>DoubleComplexLowerTriMatrix</c> and a 
    /// <c>DoubleComplex</c>. 
    /// </summary> 
    /// 
    /// <param name="A">
    /// the <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="s"> 
    /// the scalar <c>DoubleComplex</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// difference of the matrix and scalar
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Subtract( DoubleComplexLowerTriMatrix A, DoubleComplex s )
    {
      return A - s;
    }


    /// <summary> 
    /// Returns the difference of a <c>DoubleComplex</c> and a 
    /// <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// 
    /// <param name="s"> 
    /// the scalar <c>DoubleComplex</c> 
    /// </param> 
    /// <param name="A"> 
    /// the <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// difference of the scalar and matrix 
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Subtract(DoubleComplex s, DoubleComplexLowerTriMatrix A)
    {
      return s - A;
    }


    /// <summary> 
    /// Returns the product of two <c>DoubleComplexLowerTriMatrix</c>'s.  
    /// </summary> 
    /// 
    /// <param name="A"> 
    /// first <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="B"> 
    /// second <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    /// <returns> 
    /// product of the two matrices
    /// </returns> 
    /// 
    public static DoubleComplexLowerTriMatrix Multiply(DoubleComplexLowerTriMatrix A,
                                               DoubleComplexLowerTriMatrix B)
    {
      return A * B;
    }

    /// <summary> 
    /// Returns the product of a <c>DoubleComplexLowerTriMatrix</c> and a 
    /// <c>DoubleComplex</c>. 
    /// </summary> 
    /// 
    /// <param name="A"> 
    /// the <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="s"> 
    /// the scalar <c>DoubleComplex</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// product of the matrix and scalar 
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Multiply( DoubleComplexLowerTriMatrix A, DoubleComplex s )
    {
      return s * A;
    }


    /// <summary> 
    /// Returns the product of a <c>DoubleComplex</c> and a 
    /// <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// 
    /// <param name="s"> 
    /// the scalar <c>DoubleComplex</c> 
    /// </param> 
    /// <param name="A"> 
    /// the <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// product of the scalar and matrix 
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Multiply( DoubleComplex s, DoubleComplexLowerTriMatrix A )
    {
      return s * A;
    }


    /// <summary> 
    /// Returns the element-wise quotient of two <c>DoubleComplexLowerTriMatrix</c>'s. 
    /// </summary> 
    /// 
    /// <param name="A"> 
    /// numerator <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="B"> 
    /// denominator <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    /// <returns> 
    /// element-wise quotient of the two matrices 
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Divide(DoubleComplexLowerTriMatrix A,
                                             DoubleComplexLowerTriMatrix B)
    {
      return A / B;
    }


    /// <summary> 
    /// Returns the quotient of a <c>DoubleComplexLowerTriMatrix</c> and a 
    /// <c>DoubleComplex</c>. 
    /// </summary> 
    /// <param name="A">
    /// numerator <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="s"> 
    /// denominator <c>DoubleComplex</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// quotient of the matrix divided by the scalar
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Divide(DoubleComplexLowerTriMatrix A, DoubleComplex s)
    {
      return A / s;
    }


    /// <summary> 
    /// Returns the quotient of a <c>DoubleComplex</c> and a 
    /// <c>DoubleComplexLowerTriMatrix</c>. 
    /// </summary> 
    /// 
    /// <param name="s"> 
    /// numerator <c>DoubleComplex</c> 
    /// </param> 
    /// <param name="A"> 
    /// denominator <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// 
    /// <returns> 
    /// quotient of the scalar divided by the matrix
    /// </returns> 
    public static DoubleComplexLowerTriMatrix Divide(DoubleComplex s, DoubleComplexLowerTriMatrix A)
    {
      return s / A;
    }

    #endregion

    #region Type conversions
    /// <summary>
    /// implicitly convert a <c>FloatComplexLowerTriMatrix</c> to a <c>DoubleComplexLowerTriMatrix</c>
    /// </summary>
    /// <param name="A">a <c>FloatComplexLowerTriMatrix</c></param>
    /// <returns>a <c>DoubleComplexLowerTriMatrix</c></returns>
    [CLSCompliant(false)]
    public static implicit operator DoubleComplexLowerTriMatrix(FloatComplexLowerTriMatrix A)
    {
      // The converted vector backs the new matrix directly, with the source row count taken as the
      // order.
      return new DoubleComplexLowerTriMatrix((DoubleComplexVector)A.DataVector, A.Rows, false);
    }

    /// <summary>
    /// implicitly convert a <c>DoubleLowerTriMatrix</c> into a <c>DoubleComplexLowerTriMatrix</c>.
    /// </summary>
    /// <param name="A">a <c>DoubleLowerTriMatrix</c></param>
    /// <returns>a <c>DoubleComplexLowerTriMatrix</c></returns>
    public static implicit operator DoubleComplexLowerTriMatrix(DoubleLowerTriMatrix A)
    {
      // The real packed data has the same layout, so the converted vector is used directly with
      // the same order.
      return new DoubleComplexLowerTriMatrix((DoubleComplexVector)A.DataVector, A.Rows, false);
    }
 
    #endregion

    #region Operators

    #region Equality Operators


    /// <summary> 
    /// Returns <c>true</c> if the two <c>DoubleComplexLowerTriMatrix</c>'s are equal.
    /// </summary> 
    /// <remarks> 
    /// Be careful when comparing <c>Double</c> precision values. 
    /// </remarks> 
    /// 
    /// <param name="A"> 
    /// first <c>DoubleComplexLowerTriMatrix</c> 
    /// </param> 
    /// <param name="B"> 
    /// second <c>DoubleComplexLowerTriMatrix</c>
    /// </param> 
    /// 
    /// <returns> 
    /// true if the two matrices are equal
    /// </returns> 
    /// 
    public static bool operator ==(DoubleComplexLowerTriMatrix A,
                                   DoubleComplexLowerTriMatrix B)
    {
      // The cast to object avoids calling this operator recursively while testing for null.
      if ( (object)A == null )
        return (object)B == null;
      else
        return A.Equals(B);

    }


    /// <summary> Tests two <c>DoubleComplexLowerTriMatrix</c>s for inequality. </summary>
    /// 
    /// <param name="A">first <c>DoubleComplexLowerTriMatrix</c>.</param>
    /// <param name="B">second <c>DoubleComplexLowerTriMatrix</c>.</param>
    /// 
    /// <returns> true if the <c>DoubleComplexLowerTriMatrix</c>s are not equal.</returns>
    public static bool operator !=(DoubleComplexLowerTriMatrix A,
                                   DoubleComplexLowerTriMatrix B)
    {
      return !(A == B);
    }

    #endregion

    #region Unary Operators


    /// <summary> Unary plus operator, returns the parameter unchanged.</summary>
    public static DoubleComplexLowerTriMatrix operator +( DoubleComplexLowerTriMatrix A )
    {
      // Returns the same instance, not a copy.
      return A;
    }


    /// <summary> 
    /// Returns the unary negation of a <c>DoubleComplexLowerTriMatrix</c>.
    /// </summary> 
    /// 
    /// <param name="A">a <c>DoubleComplexLowerTriMatrix</c> to negate</param> 
    /// 
    /// <returns> the negated <c>DoubleComplexLowerTriMatrix</c></returns> 
    public static DoubleComplexLowerTriMatrix operator -(DoubleComplexLowerTriMatrix A)
    {
      // Every operator below works on the packed vector, so it touches only stored lower elements,
      // and the result's upper part stays implicitly zero.
      return new DoubleComplexLowerTriMatrix( -A.dataVector_, A.order_, false );
    }
    #endregion

    #region Binary Operators


    /// <summary> Sum of two <c>DoubleComplexLowerTriMatrix</c>s. </summary>
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    public static DoubleComplexLowerTriMatrix operator +(DoubleComplexLowerTriMatrix A, DoubleComplexLowerTriMatrix B)
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException(  "Adding lower triangular matrices",
                                            A.order_, B.order_);

      return new DoubleComplexLowerTriMatrix( A.dataVector_ + B.dataVector_, A.order_, false );
    }


    /// <summary> Sum of a <c>DoubleComplexLowerTriMatrix</c> and a <c>DoubleComplex</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator +(DoubleComplexLowerTriMatrix A, DoubleComplex s)
    {
      // Adding a scalar changes only the stored elements; positions above the diagonal still read
      // as zero, not as s.
      return new DoubleComplexLowerTriMatrix( A.dataVector_ + s, A.order_, false );
    }


    /// <summary> Sum of a <c>DoubleComplex</c> and a <c>DoubleComplexLowerTriMatrix</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator +(DoubleComplex s, DoubleComplexLowerTriMatrix A)
    {
      return A + s;
    }


    /// <summary> Difference of two <c>DoubleComplexLowerTriMatrix</c>s. </summary>
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    public static DoubleComplexLowerTriMatrix operator -(DoubleComplexLowerTriMatrix A, DoubleComplexLowerTriMatrix B)
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException(  "Subtracting lower triangular matrices",
                                            A.order_, B.order_);

      return new DoubleComplexLowerTriMatrix( A.dataVector_ - B.dataVector_, A.order_, false );
    }


    /// <summary> Difference of a <c>DoubleComplexLowerTriMatrix</c> and a <c>DoubleComplex</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator -(DoubleComplexLowerTriMatrix A, DoubleComplex s)
    {
      return new DoubleComplexLowerTriMatrix( A.dataVector_ - s, A.order_, false );
    }


    /// <summary> Difference of a <c>DoubleComplex</c> and a <c>DoubleComplexLowerTriMatrix</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator -(DoubleComplex s, DoubleComplexLowerTriMatrix A)
    {
      // Only stored elements become s minus the element; the upper part stays zero, not s.
      return new DoubleComplexLowerTriMatrix( s - A.dataVector_, A.order_, false );
    }


    /// <summary> Product between two <c>DoubleComplexLowerTriMatrix</c>s. </summary>
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    public static DoubleComplexLowerTriMatrix operator *(DoubleComplexLowerTriMatrix A, DoubleComplexLowerTriMatrix B)
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException(  "Multiplying lower triangular matrices",
                                            A.order_, B.order_);

      // This product is element by element on the packed data, not a matrix product.
      return new DoubleComplexLowerTriMatrix( A.dataVector_ * B.dataVector_, A.order_, false );
    }


    /// <summary> Product of a <c>DoubleComplexLowerTriMatrix</c> and a <c>DoubleComplex</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator *(DoubleComplexLowerTriMatrix A, DoubleComplex s)
    {
      return new DoubleComplexLowerTriMatrix( A.dataVector_ * s, A.order_, false );
    }


    /// <summary> Product of a <c>DoubleComplex</c> and a <c>DoubleComplexLowerTriMatrix</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator *(DoubleComplex s, DoubleComplexLowerTriMatrix A)
    {
      return A * s;
    }


    /// <summary> Quotient of two <c>DoubleComplexLowerTriMatrix</c>s. </summary>
    /// 
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if the matrices have different orders 
    /// </exception> 
    /// 
    public static DoubleComplexLowerTriMatrix operator /(DoubleComplexLowerTriMatrix A, DoubleComplexLowerTriMatrix B)
    {
      if ( A.order_ != B.order_ )
        throw new MismatchedSizeException(  "Dividing lower triangular matrices",
                                            A.order_, B.order_);

      return new DoubleComplexLowerTriMatrix( A.dataVector_ / B.dataVector_, A.order_, false );
    }


    /// <summary> Quotient of a <c>DoubleComplexLowerTriMatrix</c> and a <c>DoubleComplex</c>. </summary>
    public static DoubleComplexLowerTriMatrix operator /(DoubleComplexLowerTriMatrix A, DoubleComplex s)
    {
      return new DoubleComplexLowerTriMatrix( A.dataVector_ / s, A.order_, false );
    }


    /// <summary> Quotient of a <c>DoubleComplex</c> and a <c>DoubleComplexLowerTriMatrix</c>. </summary>
    /// 
    public static DoubleComplexLowerTriMatrix operator /(DoubleComplex s, DoubleComplexLowerTriMatrix A)
    {
      // s is divided by every stored element, including zeros inside the lower triangle; the upper
      // part stays zero.
      return new DoubleComplexLowerTriMatrix( s / A.dataVector_, A.order_, false );
    }

    #endregion

    #endregion
    
    private static LicenseChecker license = new LicenseChecker();
  }

}
