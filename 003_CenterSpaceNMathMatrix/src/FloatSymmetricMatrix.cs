/*
 * Holds a symmetric matrix by keeping only its upper triangle, packed column by column into one
 * FloatVector of order(order+1)/2 entries. DataIndex maps every (row, col) pair onto that vector
 * and swaps the pair when row > col. Constructors take an order, a packed vector, or a square
 * dense matrix; for a packed vector the order is either inferred by CalculateSize or checked
 * against a given order, and for a dense matrix its upper triangle is copied. Applies, transforms
 * and arithmetic operators all work entry by entry on the packed vector, so symmetry is kept
 * without extra work. Clone hands the new matrix a clone of the vector, while ShallowCopy shares
 * the vector itself.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    [Serializable()]
    public class FloatSymmetricMatrix : ICloneable, ISerializable
    {
        private const string DataName = "Data";
        private const string OrderName = "Order";

        private int order_;
        /// <summary>
        /// Packed upper triangle in column order. Column c contributes its c+1 entries (0,c)..(c,c)
        /// right after columns 0..c-1, so order 3 is laid out as
        /// (0,0),(0,1),(1,1),(0,2),(1,2),(2,2).
        /// </summary>
        private FloatVector dataVector_;

        #region Construction

        public FloatSymmetricMatrix( int order )
        {
            order_ = order;
            // An order n matrix needs n(n+1)/2 stored entries, e.g. order 4 needs 10.
            dataVector_ = new FloatVector( (order_ * (order_ + 1)) / 2 );
        }

        public FloatSymmetricMatrix
           ( FloatVector data )
        {
            // Infers the order from the length, which must be a triangular number: length 6 gives
            // order 3, while length 5 gives -1 and is rejected.
            order_ = CalculateSize( data.Length );
            if ( order_ == -1 )
            {
                string msg = String.Format( "Vector of length {0} cannot " +
                   "be made into a square symmetric matrix.", data.Length, order_ );
                throw new MatrixNotSquareException( msg );
            }
            // The vector passed in becomes the storage by reference, so later writes to it show in
            // this matrix.
            dataVector_ = data;
        }

        public FloatSymmetricMatrix
           ( FloatVector data, int order )
        {
            order_ = order;
            dataVector_ = data;

            // DataIndex(order-1, order-1)+1 equals order(order+1)/2, e.g. order 3 needs 5 + 1 = 6
            // entries. Longer vectors pass this check, and their extra entries lie beyond every
            // (row, col).
            if ( dataVector_.Length < DataIndex( order_ - 1, order_ - 1 ) + 1 )
            {
                string msg = String.Format( "Vector of length {0} cannot be " +
                   "made into a square {1}x{1} symmetric matrix.", 
                   dataVector_.Length, order_ );
                throw new MatrixNotSquareException( msg );
            }
        }

        // Internal constructor doesn't check that vector is the correct length.
        // It assumes to correct data matrix length for order given.
        internal FloatSymmetricMatrix
           ( FloatVector data, int order, bool check )
        {
            // Nothing is checked here, so callers such as Clone, ShallowCopy and LeadingSubmatrix
            // must pass a vector that already fits the order.
            dataVector_ = data;
            order_ = order;
        }

        public
           FloatSymmetricMatrix( FloatMatrix A )
        {
            if ( A.Rows != A.Cols )
                throw new MatrixNotSquareException
                   ( "Non-square matrix cannot be made into a " +
                              "square triangular matrix." );

            // For a square n-by-n matrix, n(n-1)/2 + n equals n(n+1)/2, the packed length.
            dataVector_ = new FloatVector( (A.Rows * (A.Rows - 1) / 2) + A.Cols );
            order_ = A.Rows;

            // Walks columns left to right and rows down to the diagonal, which is exactly the
            // packed order, so k always equals DataIndex(i, j). Entries below the diagonal of A
            // are never read.
            int k = 0;
            for ( int j = 0; j < A.Cols; j++ )
                for ( int i = 0; i <= j; i++ )
                    dataVector_[k++] = A[i, j];
        }

        /// <summary>
        /// Reads back the order written by GetObjectData and then the vector's own serialized
        /// fields. As in the public vector constructor, the length must be at least what the order
        /// needs, since GetObjectData writes the whole vector.
        /// </summary>
        public FloatSymmetricMatrix
         ( SerializationInfo si, StreamingContext ctx )
        {
            order_ = (int)si.GetValue( OrderName, typeof( int ) );
            dataVector_ = new FloatVector( si, ctx );

            if ( dataVector_.Length < DataIndex( order_ - 1, order_ - 1 ) + 1 )
            {
                string msg = String.Format( "Vector of length {0} cannot be " +
                   "made into a {1}x{1} symmetrical matrix.", dataVector_.Length, order_ );
                throw new MatrixNotSquareException( msg );
            }
        }

        #endregion

        #region Public properties

        public int Rows
        {
            get
            {
                return order_;
            }
        }

        public int Cols
        {
            get
            {
                return order_;
            }
        }

        public int Order
        {
            get
            {
                return order_;
            }
        }


        /// <summary>
        /// Exposes the packed storage itself; the factorization classes hand its data block to
        /// native routines. A set replaces the storage without checking its length against the
        /// order.
        /// </summary>
        public FloatVector DataVector
        {
            get
            {
                return dataVector_;
            }
            set
            {
                dataVector_ = value;
            }
        }

        /// <summary>
        /// Either triangle can be addressed. DataIndex sends (2,0) and (0,2) to one stored float,
        /// so a single set changes both mirrored entries.
        /// </summary>
        public float this[int row, int col]
        {
            get
            {
                if ( row >= order_ || col >= order_ )
                {
                    string msg = String.Format( "({0},{1}) is out of bounds.", row, col );

                    throw new IndexOutOfRangeException( msg );
                }
                return dataVector_[DataIndex( row, col )];
            }
            set
            {
                if ( row >= order_ || col >= order_ )
                {
                    string msg = String.Format( "({0},{1}) is out of bounds.", row, col );

                    throw new IndexOutOfRangeException( msg );
                }
                dataVector_[DataIndex( row, col )] = value;
            }
        }

        /// <summary>
        /// Builds a new dense vector of length order by reading through the indexer, so entries
        /// left of the diagonal come from the mirrored upper triangle.
        /// </summary>
        FloatVector Row( int i )
        {
            FloatVector v = new FloatVector( order_ );
            for ( int j = 0; j < order_; j++ )
                v[j] = this[i, j];
            return v;
        }

        /// <summary>
        /// A column equals the same-numbered row because the matrix is symmetric.
        /// </summary>
        FloatVector Col( int j )
        {
            return Row( j );
        }

        #endregion

        #region Public methods

        public object Clone()
        {
            // Passes a clone of the storage, whereas ShallowCopy passes the same vector instance.
            return new FloatSymmetricMatrix( (FloatVector)dataVector_.Clone(), order_, false );
        }

        public void DeepenThisCopy()
        {
            // Swaps in a clone of the storage so this matrix no longer shares its vector with a
            // shallow copy made earlier.
            dataVector_ = (FloatVector)dataVector_.Clone();
        }

        public FloatSymmetricMatrix ShallowCopy()
        {
            // The copy shares this matrix's vector, so indexer writes through either one are seen
            // by the other until one of them calls DeepenThisCopy.
            return new FloatSymmetricMatrix( dataVector_, order_, false );
        }

        public void Resize
           ( int order )
        {
            // The order is set first so the new length is order(order+1)/2. Because columns are
            // packed left to right, the leading k-by-k block always sits in the first k(k+1)/2
            // entries.
            order_ = order;
            dataVector_.Resize( DataIndex( order_ - 1, order_ - 1 ) + 1 );
        }

        public FloatSymmetricMatrix LeadingSubmatrix( int k )
        {
            if ( k > order_ )
            {
                string msg = String.Format( "Cannot make a {0}x{0} submatrix " +
                   "from a {1}x{1} matrix", k, order_ );
                throw new IndexOutOfRangeException( msg );
            }

            // The range ends at the packed index of (k-1,k-1), e.g. k = 2 ends at index 2, which
            // covers the three stored entries of the leading 2-by-2 block.
            return new FloatSymmetricMatrix( dataVector_[new Range( 0, DataIndex( k - 1, k - 1 ) )], k, false );
        }

        public override string ToString()
        {
            return FormatMatrix( false, null );
        }

        public string ToString( string formatString )
        {
            return FormatMatrix( true, formatString );
        }

        /// <summary>
        /// Returns true if this symmetric matrix is equal to another. 
        /// </summary>
        public override bool Equals( object o )
        {
            if ( o == null || o.GetType() != GetType() )
                return false;

            FloatSymmetricMatrix rhs = (FloatSymmetricMatrix)o;

            if ( rhs.order_ != order_ )
                return false;

            // Equal orders and equal packed vectors mean every (row, col) entry matches.
            return dataVector_.Equals( rhs.DataVector );
        }

        /// <summary>
        /// Returns the hashcode for this matrix.
        /// </summary>
        /// <seealso cref="Object.Equals"/>
        /// <seealso cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Mixes the vector's hash with the order, so matrices that Equals accepts, which share
            // both, get equal codes.
            int code = dataVector_.GetHashCode();
            code ^= order_;
            return code;
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            // The order goes in first, then the vector adds its own fields to the same
            // SerializationInfo, where the streaming constructor finds both.
            si.AddValue( OrderName, order_, order_.GetType() );
            dataVector_.GetObjectData( si, ctx );
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Writes a header, then all order-by-order entries row by row, each followed by a space,
        /// with an extra space between rows. For order 2 with data 1, 2, 3 the text is "2x2 [ 1 2
        /// 2 3 ]".
        /// </summary>
        private string FormatMatrix
           ( bool useFormatString, string formatString )
        {
            StringBuilder result = new StringBuilder();
            string size = String.Format( "{0}x{1} [ ", order_, order_ );
            result.Append( size );
            for ( int row = 0; row < order_; row++ )
            {
                for ( int col = 0; col < order_; col++ )
                {
                    int r = row;
                    int c = col;

                    if ( col < row )
                    {
                        r = col;
                        c = row;
                    }

                    // DataIndex already mirrors a (row, col) pair below the diagonal, so both
                    // triangles print from the packed data.
                    if ( useFormatString )
                        result.Append( dataVector_[DataIndex( row, col )].ToString
                           ( formatString ) );
                    else
                        result.Append( dataVector_[DataIndex( row, col )] );
                    result.Append( ' ' );
                    if ( col == order_ - 1 && row < order_ - 1 )
                        result.Append( ' ' );
                }
            }

            result.Append( ']' );
            return result.ToString();
        }

        /// <summary>
        /// Maps (r, c) with r &lt;= c to c(c+1)/2 + r, e.g. (1,2) gives 3 + 1 = 4. Below the
        /// diagonal it recurses once with the pair swapped, so (2,1) also gives 4.
        /// </summary>
        private int DataIndex
        ( int r, int c )
        {
            if ( r <= c )
                return (c * (c + 1)) / 2 + r;
            else
                return DataIndex( c, r );
        }

        /// <summary>
        /// Finds s with s(s+1) = 2l by trying floor(sqrt(2l)). For l = 10: 2l = 20, s = 4 and 4*5 =
        /// 20, so the order is 4. For l = 7: s = 3 and 12 != 14, so the result is -1.
        /// </summary>
        private int CalculateSize( int l )
        {
            int twoLength = 2 * l;
            int s = (int)Math.Floor( System.Math.Sqrt( twoLength ) );
            if ( s * (s + 1) == twoLength )
                return s;
            else
                return -1;
        }

        #endregion

        #region NMath Core Applies and Transforms

        /// <summary>
        /// Applies the function to each stored entry. Each stored float stands for both mirrored
        /// entries, so the result is symmetric; it goes through the checking constructor with the
        /// same order.
        /// </summary>
        public FloatSymmetricMatrix Apply( NMathFunctions.FloatUnaryFunction function )
        {
            return new FloatSymmetricMatrix
              ( dataVector_.Apply( function ), order_ );
        }

        public FloatSymmetricMatrix Apply( NMathFunctions.FloatIntFunction function, int x )
        {
            return new FloatSymmetricMatrix
              ( dataVector_.Apply( function, x ), order_ );
        }

        public FloatSymmetricMatrix Apply
          ( NMathFunctions.FloatBinaryFunction function, float x )
        {
            return new FloatSymmetricMatrix
              ( dataVector_.Apply( function, x ), order_ );
        }

        public FloatSymmetricMatrix Apply
          ( NMathFunctions.FloatBinaryFunction function, FloatSymmetricMatrix B )
        {
            // With matching orders both operands share one packed layout, so pairing entries index
            // by index pairs the same (row, col).
            if ( order_ != B.Order )
                throw new MismatchedSizeException
                  ( "Applying binary function", order_, B.Order );

            return new FloatSymmetricMatrix
              ( dataVector_.Apply( function, B.DataVector ), order_ );
        }

        /// <summary>
        /// This apply sees whole rows: the function reduces each full row from Row(i) to one value,
        /// giving a vector of length order.
        /// </summary>
        public FloatVector Apply
            ( NMathFunctions.FloatVectorFloatFunction function )
        {
            FloatVector result = new FloatVector( order_ );

            for ( int i = 0; i < order_; i++ )
                result[i] = function( Row( i ) );

            return result;
        }

        /// <summary>
        /// Hands the work to the packed vector and returns nothing, so the effect lands on this
        /// matrix's storage and on any shallow copy that shares it.
        /// </summary>
        public void Transform( NMathFunctions.FloatUnaryFunction function )
        {
            dataVector_.Transform( function );
        }

        public void Transform( NMathFunctions.FloatIntFunction function, int x )
        {
            dataVector_.Transform( function, x );
        }

        public void Transform( NMathFunctions.FloatBinaryFunction function, float x )
        {
            dataVector_.Transform( function, x );
        }

        public void Transform
          ( NMathFunctions.FloatBinaryFunction function, FloatSymmetricMatrix B )
        {
            if ( order_ != B.Order )
                throw new MismatchedSizeException
                  ( "Apply binary function", order_, B.Order );

            dataVector_.Transform( function, B.DataVector );
        }

        #endregion

        #region Transpose

        /// <summary>
        /// Returns this same instance, not a copy, since a symmetric matrix equals its transpose;
        /// writes through the result change this matrix.
        /// </summary>
        public FloatSymmetricMatrix Transpose()
        {
            return this;
        }

        #endregion

        #region Static member functions

        /// <summary>
        /// Each static method below forwards to the matching operator. Forms that take the scalar
        /// first keep it first, so Subtract(s, A) gives s minus each entry and Divide(s, A) gives s
        /// over each entry.
        /// </summary>
        public static FloatSymmetricMatrix Negate( FloatSymmetricMatrix A )
        {
            return -A;
        }

        public static FloatSymmetricMatrix Add
           ( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            return A + B;
        }

        public static FloatSymmetricMatrix Add
           ( FloatSymmetricMatrix A, float s )
        {
            return A + s;
        }

        public static FloatSymmetricMatrix Add
           ( float s, FloatSymmetricMatrix A )
        {
            return A + s;
        }

        public static FloatSymmetricMatrix Subtract
           ( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            return A - B;
        }

        public static FloatSymmetricMatrix Subtract
           ( FloatSymmetricMatrix A, float s )
        {
            return A - s;
        }

        public static FloatSymmetricMatrix Subtract
           ( float s, FloatSymmetricMatrix A )
        {
            return s - A;
        }

        public static FloatSymmetricMatrix Multiply
           ( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            return A * B;
        }

        public static FloatSymmetricMatrix Multiply
           ( FloatSymmetricMatrix A, float s )
        {
            return s * A;
        }

        public static FloatSymmetricMatrix Multiply
           ( float s, FloatSymmetricMatrix A )
        {
            return s * A;
        }

        public static FloatSymmetricMatrix Divide
           ( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            return A / B;
        }

        public static FloatSymmetricMatrix Divide
           ( FloatSymmetricMatrix A, float s )
        {
            return A / s;
        }

        public static FloatSymmetricMatrix Divide
           ( float s, FloatSymmetricMatrix A )
        {
            return s / A;
        }

        #endregion
        #region Operators
        public static FloatSymmetricMatrix operator +( FloatSymmetricMatrix A )
        {
            return A;
        }

        public static FloatSymmetricMatrix operator -( FloatSymmetricMatrix A )
        {
            return new FloatSymmetricMatrix( -A.dataVector_, A.order_ );
        }

        public static FloatSymmetricMatrix operator ++( FloatSymmetricMatrix A )
        {
            // Replaces A's storage with the vector returned by the storage's own ++ and returns A
            // itself, not a new matrix.
            A.DataVector = ++A.DataVector;
            return A;
        }

        public static FloatSymmetricMatrix operator --( FloatSymmetricMatrix A )
        {
            A.DataVector = --A.DataVector;
            return A;
        }

        public static bool operator ==( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            // Two null references are equal, and a null left side against a non-null right side is
            // not. A null right side goes to Equals, which returns false for null.
            if ( (object)A == null )
                return (object)B == null;
            else
                return A.Equals( B );
        }

        public static bool operator !=( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            return !( A == B );
        }

        #region Matrix X Matrix
        public static FloatSymmetricMatrix operator +( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            if ( A.order_ != B.order_ )
                throw new MismatchedSizeException
                  ( "Adding lower symmetric matrices", A.order_, B.order_ );

            return new FloatSymmetricMatrix( A.dataVector_ + B.dataVector_, A.order_ );
        }

        public static FloatSymmetricMatrix operator -( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            if ( A.order_ != B.order_ )
                throw new MismatchedSizeException
                  ( "Subtracting lower symmetric matrices", A.order_, B.order_ );

            return new FloatSymmetricMatrix( A.dataVector_ - B.dataVector_, A.order_ );
        }

        /// <summary>
        /// Entrywise product of the packed storage, not a matrix product: for matching orders the
        /// entry at (i,j) is A[i,j]*B[i,j].
        /// </summary>
        public static FloatSymmetricMatrix operator *( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            if ( A.order_ != B.order_ )
                throw new MismatchedSizeException
                  ( "Multiplying lower symmetric matrices", A.order_, B.order_ );

            return new FloatSymmetricMatrix( A.dataVector_ * B.dataVector_, A.order_ );
        }

        public static FloatSymmetricMatrix operator /( FloatSymmetricMatrix A, FloatSymmetricMatrix B )
        {
            if ( A.order_ != B.order_ )
                throw new MismatchedSizeException
                  ( "Dividing lower symmetric matrices", A.order_, B.order_ );

            return new FloatSymmetricMatrix( A.dataVector_ / B.dataVector_, A.order_ );
        }
        #endregion

        #region Scalar X Matrix
        /// <summary>
        /// Adding s to every stored entry adds it to every (row, col) entry, both triangles
        /// included.
        /// </summary>
        public static FloatSymmetricMatrix operator +( FloatSymmetricMatrix A, float s )
        {
            return new FloatSymmetricMatrix( A.dataVector_ + s, A.order_ );
        }

        public static FloatSymmetricMatrix operator +( float s, FloatSymmetricMatrix A )
        {
            return new FloatSymmetricMatrix( A.dataVector_ + s, A.order_ );
        }

        public static FloatSymmetricMatrix operator -( FloatSymmetricMatrix A, float s )
        {
            return new FloatSymmetricMatrix( A.dataVector_ - s, A.order_ );
        }

        public static FloatSymmetricMatrix operator -( float s, FloatSymmetricMatrix A )
        {
            return new FloatSymmetricMatrix( s - A.dataVector_, A.order_ );
        }

        public static FloatSymmetricMatrix operator *( FloatSymmetricMatrix A, float s )
        {
            return new FloatSymmetricMatrix( A.dataVector_ * s, A.order_ );
        }

        public static FloatSymmetricMatrix operator *( float s, FloatSymmetricMatrix A )
        {
            return A * s;
        }

        public static FloatSymmetricMatrix operator /( FloatSymmetricMatrix A, float s )
        {
            return new FloatSymmetricMatrix( A.dataVector_ / s, A.order_ );
        }

        public static FloatSymmetricMatrix operator /( float s, FloatSymmetricMatrix A )
        {
            // Divides s by each stored entry, e.g. s = 1 over entries 2 and 4 gives 0.5 and 0.25.
            return new FloatSymmetricMatrix( s / A.dataVector_, A.order_ );
        }
        #endregion

        #endregion

        #region License Checker
        private static LicenseChecker license = new LicenseChecker();
        #endregion
    }
}
