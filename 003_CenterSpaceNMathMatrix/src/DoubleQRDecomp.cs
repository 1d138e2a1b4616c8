using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Matrix
{

/// <summary>
/// Represents the decomposition of a <c>DoubleMatrix</c> into an orthonormal
/// matrix and a upper triangular <c>DoubleMatrix</c>.
/// </summary>
/// <remarks>
/// To use the class directly, follow these steps:
/// <ol>
/// <li>Create an instance of the class opting for the constructor that performs
/// the decomposition.</li>
/// <li>Use the accessors to get the Q and R matrices for the decomposition.</li>
/// </ol>
/// <para>
/// Additionally, one can use a <see cref="DoubleQRDecompServer"/> to
/// create instances of <c>QRDecomp</c>. 
/// </para>
/// </remarks>
[Serializable]
public class DoubleQRDecomp : System.ICloneable, 
    System.Runtime.Serialization.ISerializable
{

	internal  DoubleQRDecomp(DoubleMatrix A, bool pivot, int[] indicies)
	{   
		pivoting_ = pivot;

		// The factorization produces one Householder scalar per reflector, and there are min(rows,
		// cols) of them.
		tau_ = new DoubleVector(A.Cols < A.Rows ? A.Cols : A.Rows);

		// The factorization overwrites its input in place, so it works on a copy and the caller's
		// matrix is left unchanged.
		QR_ = (DoubleMatrix)A.Clone();
		
		// With pivoting the supplied index array is used in place as the pivot input and receives
		// the resulting permutation.
		if ( pivoting_ )
			jpvt_ = indicies;
		else
			jpvt_ = new int[A.Cols];				

		// Call the factor function to do the decomposition.
		Factor( pivoting_ );
	}

    /// <summary>
    /// Creates an uninitialized <c>DoubleQRDecomp</c>.
    /// </summary>
    /// <seealso cref="T:DoubleQRDecompServer"/>
	public DoubleQRDecomp() {}

    /// <summary>
    /// Creates a <c>DoubleQRDecomp</c> from the given matrix.
    /// </summary>
    /// <param name="A">The <c>DoubleMatrix</c> to be decomposed.</param>
	public DoubleQRDecomp(DoubleMatrix A) 
		: this(A, true, new int[A.Cols]) {}

	/// <summary>
	/// Constructor used when deserializing the object.
	/// </summary>
	public DoubleQRDecomp(
		SerializationInfo si, StreamingContext ctx)
	{
		QR_ = (DoubleMatrix)si.GetValue(QRDecompName, 
            typeof(DoubleMatrix));
		pivoting_ = si.GetBoolean(PivotingName);
		jpvt_ = (int[])si.GetValue(PivotIndiciesName, 
            typeof(int[]));
		tau_ = (DoubleVector)si.GetValue(TauName, 
           typeof(DoubleVector));
	}

    /// <summary>
    /// The number of rows in the matrix.
    /// </summary>
    public int Rows
	{
        get { return QR_.Rows; }
    }
    
    /// <summary>
    /// The number of colums in the matrix.
    /// </summary>
    public int Cols
    {
        get { return QR_.Cols; }
    }
    
    /// <summary>
    /// Returns the permutation matrix of the QR decomposition.
    /// </summary>
    public DoubleMatrix P 
    {
        get
        {
            if ( P_ == null )
            {
                // The permutation is built once and cached; later calls return the same instance.
                P_ = new DoubleMatrix(Cols, Cols);     // initialized to zero
                if ( pivoting_ )
                {
                    // Column i of P has its one in row jpvt_[i], so A*P places column jpvt_[i] of
                    // A at position i.
                    for( int i = 0; i < jpvt_.Length; i++ )
                        P_.Col(i)[jpvt_[i]] = 1.0;
                }
                else
                    P_.Diagonal().Set(Slice.All, 1.0);
            }
            return P_;
        }
    }

    /// <summary>
    /// Returns the matrix Q of the QR decomposition.
    /// </summary>
    public DoubleMatrix Q 
    {
        get
        {
            // Q has only as many columns as there are reflectors, min(rows, cols).
            int minDim = (QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols);
            if ( Q_ == null )
            {
                // The Q build overwrites its matrix, so it works on a copy to keep the packed
                // factors in QR_ intact.
                Q_ = (DoubleMatrix)QR_.Clone(); 

                MatrixDotNetBlas.GetQFromQR(
                    Q_.Rows, minDim, tau_.Length, Q_.DataBlock, 
                    Q_.Rows, tau_.DataBlock );
            }
            // Set up a slice including all the rows and only as many columns as 
            // rows in the factorized matrix.
            Slice Block = new Slice(0, Q_.Rows);
            Slice Sq = new Slice(0, minDim);

            return Q_[Block, Sq];
        }
    }

    /// <summary>
    /// Returns the upper triangular part of the QR decomposition matrix.
    /// </summary>
    public DoubleMatrix R
    {
        get
        {
            if ( R_ == null )
            {
                // Set up a slice including all the rows and only as many columns as 
                // rows in the factorized matrix.
                int max;
                Slice Block;
                
                // For a tall or square matrix R is the top cols x cols block, deep-copied so that
                // zeroing it leaves QR_ unchanged.
                if ( QR_.Rows >= QR_.Cols )
                {
                    max = QR_.Cols;
                    Block = new Slice(0, QR_.Cols);
                    R_ = QR_[Block, Block];
                    R_.DeepenThisCopy();
                }
                else
                {
                    max = QR_.Rows;
                    R_ = (DoubleMatrix)QR_.Clone();
                }
                // Zero out the strict lower part of the matrix.
                Slice All = Slice.All;
                // Subdiagonals 1 to max-1 hold the Householder vectors and are cleared so only the
                // triangle of R remains.
                for( int i = 1; i < max; i++ )
                    R_.Diagonal(-i).Set(All, 0.0);

            }

            // Return a shallow copy of the matrix.
            return R_;

        }
    }
    

    /// <summary>
    /// Premultiplies a vector by the permutation matrix resulting from the
    /// decomposition.
    /// </summary>
    /// <param name="x">The vector to be permuted.</param>
    /// <returns>
    /// A <c>DoubleMatrix</c> equal to P*<paramref name="x"/>.
    /// </returns>
    public DoubleVector Px( DoubleVector x )
    {
        if ( x.Length != QR_.Cols )
            throw new MismatchedSizeException(
                "Multiply by P in QR", QR_.Cols, QR_.Cols, x.Length);

        DoubleVector y = new DoubleVector(x.Length);

        if ( pivoting_ )
        {
            // This is the inverse of the mapping PTx uses, so PTx(Px(x)) gives back x.
            for( int i = 0; i < y.Length; i++ )
                y[jpvt_[i]] = x[i];
        }
        else
            y[Slice.All] = x;

        return y;
    }

    /// <summary>
    /// Premultiplies a vector by the transpose of the permutation matrix
    /// resulting from the decomposition.
    /// </summary>
    /// <param name="x">The vector to be permuted.</param>
    /// <returns>
    /// A <c>DoubleMatrix</c> equal to P transpose * <paramref name="x"/>.
    /// </returns>
    public DoubleVector PTx( DoubleVector x )
    {
        if ( x.Length != QR_.Cols )
            throw new MismatchedSizeException(
                "Multiply by P transpose in QR", QR_.Cols, QR_.Cols, x.Length);

        DoubleVector y = new DoubleVector(x.Length);
        
        if ( pivoting_ )
        {
            for( int i = 0; i < y.Length; i++ )
                y[i] = x[jpvt_[i]];
        }
        else
            y[Slice.All] = x;

        return y;
    }

    /// <summary>
    /// Premultiplies a matrix by the Q from the 
    /// decomposition.
    /// </summary>
    /// <param name="M">The matrix to be multiply.</param>
    /// <returns>
    /// A <see cref="DoubleMatrix"/> equal to Q * M.
    /// </returns>
    public DoubleMatrix QM( DoubleMatrix M )
    {
        int cnt = (QR_.Cols < QR_.Rows ? QR_.Cols : QR_.Rows);

        if ( M.Rows != cnt )
            throw new MismatchedSizeException(
                "Multiply by Q of QR", QR_.Rows, cnt, M.Rows, M.Cols);

        // M fills the top rows and the remaining rows are zero, giving the padding needed to apply
        // all the reflectors to a full-height matrix.
        DoubleMatrix product = new DoubleMatrix(QR_.Rows, M.Cols);
        Slice Rng = new Slice(0, M.Rows);
        product[Rng, Slice.All] = M;
        QM( product, 'N' );

        return product;
    }

    /// <summary>
    /// Premultiplies a matrix by the transpose of the Q from the 
    /// decomposition.
    /// </summary>
    /// <param name="M">The matrix to be multiply.</param>
    /// <returns>
    /// A <c>DoubleMatrix</c> equal to Q transpose * <paramref name="M"/>.
    /// </returns>
    public DoubleMatrix QTM( DoubleMatrix M )
    {
        if ( M.Rows != QR_.Rows )
            throw new MismatchedSizeException(
                "Multiply by Q transpose of QR", 
                QR_.Rows, QR_.Cols, M.Rows, M.Cols);

        int depth = (QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols);
        DoubleMatrix product = (DoubleMatrix)M.Clone();

        // After applying Q transpose only the first min(rows, cols) rows are kept as the result.
        QM( product, 'T' );

        Slice r = new Slice(0, depth);
        return product[r, Slice.All];
    }

    /// <summary>
    /// Premultiplies a vector by the Q from the decomposition.
    /// </summary>
    /// <param name="x">The vector to be multiplied.</param>
    /// <returns>
    /// A <c>DoubleVector</c> equal to Q * <paramref name="x"/>.
    /// </returns>
    public DoubleVector Qx( DoubleVector x )
    {
        DoubleMatrix XColMat = new DoubleMatrix(x);
        return QM(XColMat).Col(0);
    }

    /// <summary>
    /// Premultiplies a vector by the transpose of the Q from the decomposition.
    /// </summary>
    /// <param name="x">The vector to be multiplied.</param>
    /// <returns>
    /// A <c>DoubleVector</c> equal to Q transpose * <paramref name="x"/>.
    /// </returns>
    public DoubleVector QTx( DoubleVector x )
    {
        DoubleMatrix XColMat = new DoubleMatrix(x);
        return QTM(XColMat).Col(0);
    }

    
    /// <summary>
    /// Premultiplies a vector by the R from the decomposition.
    /// </summary>
    /// <param name="x">The vector to be premultiplied.</param>
    /// <returns>
    /// A <c>DoubleVector</c> equal to R * <paramref name="x"/>.
    /// </returns>
    public DoubleVector Rx( DoubleVector x )
    {
        if ( x.Length != Cols )
            throw new MismatchedSizeException(
                "R from QR times a vector.", Rows, Cols, x.Length);

        DoubleVector y;

        // For a tall or square matrix R is the square upper triangle stored in QR_, so a
        // triangular product handles it in place on a copy of x.
        if ( QR_.Cols <= QR_.Rows )
        {
            y = (DoubleVector)x.Clone();
            char uplo = 'U';
            char trans = 'N';
            MatrixDotNetBlas.TriangularProduct(
               (sbyte)uplo, (sbyte)trans, QR_.Cols, QR_.DataBlock, QR_.Rows,
               y.DataBlock, y.Stride);
        }
        else
        {
            y = new DoubleVector(Rows);
            int c = 0;
            Range range = new Range(0, 0);
            for (int i = 0; i < y.Length; i++)
            {
                // Row i of a wide R has zeros before column i, so the dot product runs from column
                // i to the last column.
                range.Set(c, Position.End, 1);
                y[i] = NMathFunctions.Dot(QR_.Row(i)[range], x[range]);
                c++;
            }
        }

        return y;
    }

    /// <summary>
    /// Premultiplies a vector by the transpose of R from the decomposition.
    /// </summary>
    /// <param name="x">The vector to be premultiplied.</param>
    /// <returns>
    /// A <c>DoubleVector</c> equal to R transpose * <paramref name="x"/>.
    /// </returns>
    public DoubleVector RTx( DoubleVector x )
    {
        int dim = QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols;
        if ( x.Length != dim )
            throw new MismatchedSizeException(
                "R transpose from QR times a vector.", Rows, Cols, x.Length);

        DoubleVector y;

        if ( QR_.Cols <= QR_.Rows )
        {
            y = (DoubleVector)x.Clone();
            char uplo = 'U';
            char trans = 'T';
            MatrixDotNetBlas.TriangularProduct(
                (sbyte)uplo, (sbyte)trans, QR_.Cols, QR_.DataBlock, QR_.Rows,
                y.DataBlock, y.Stride);
        }
        else
        {
            DoubleMatrix QRT = QR_.Transpose();
            y = new DoubleVector(QRT.Rows);
            int c = 0;
            Range range = new Range(0, 0);
            for (int i = 0; i < y.Length; i++)
            {
                // Row i of R transpose has nonzeros in columns 0 to i, and c stops growing once it
                // reaches the last column.
                range.Set(0, c, 1);
                y[i] = NMathFunctions.Dot(QRT.Row(i)[range], x[range]);
                if (c < QRT.Cols - 1) c++;
            }
        }

        return y;
    }
    /// <summary>
    /// Premultiplies a vector by the inverse of the R from the decomposition.
    /// </summary>
    /// <param name="x">The vector to be premultiplied.</param>
    /// <returns>
    /// A <c>DoubleVector</c> equal to R inverse * <paramref name="x"/>.
    /// </returns>
    public DoubleVector RInvx(DoubleVector x)
    {
        // A wide R is not square, so it has no inverse and the call is rejected.
        if( QR_.Rows < QR_.Cols )
            throw new SingularMatrixException("QR Decomposition is singular.");

        return RInvx(x, 'N');
    }

    /// <summary>
    /// Premultiplies a vector by the inverse of the transpose of R from the 
    /// decomposition.
    /// </summary>
    /// <param name="x">The vector to be premultiplied.</param>
    /// <returns>
    /// A <c>DoubleVector</c> equal to the inverse of the transpose of R times 
    /// <paramref name="x"/>.
    /// </returns>
    public DoubleVector RTInvx(DoubleVector x)
    {
        if(QR_.Rows < QR_.Cols)
            throw new SingularMatrixException("QR Decomposition is singular.");

        return RInvx(x, 'T');
    }

    /// <summary>
    /// Returns a copy of the diagonal of R in the QR decomposition.
    /// </summary>
    /// <returns>
    /// A <c>DoubleVector</c> containing the diagonal elements of R.
    /// </returns>
    public DoubleVector RDiagonal() 
    {
        return (DoubleVector)QR_.Diagonal().Clone();
    }

   
    /// <summary>
    /// Performs the decomposition on the given matrix.
    /// </summary>
    /// <param name="A">
    /// The matrix to be factored.
    /// </param>
    public void Factor(DoubleMatrix A)
    {   
        // This overload always pivots and starts with all zero indices, so no column is held fixed
        // in front.
        pivoting_ = true;

        jpvt_ = new int[A.Cols];				

        // The cached Q, R and P belong to the previous factorization and must be cleared before
        // refactoring.
        Q_ = null;
        R_ = null;
        P_ = null;

        tau_ = new DoubleVector(A.Cols < A.Rows ? A.Cols : A.Rows);

        QR_ = (DoubleMatrix)A.Clone();
		
        // Call the factor function to do the decomposition.
        Factor( pivoting_ );
    }

    /// <summary>
    /// Returns a deep copy of the decomposition object.
    /// </summary>
    public object Clone()
    {
        // The cached Q, R and P are not copied; the clone builds them again when they are first
        // asked for.
        DoubleQRDecomp thatQR = new DoubleQRDecomp();
        thatQR.pivoting_ = pivoting_;
        thatQR.QR_ = (DoubleMatrix)QR_.Clone();
        thatQR.jpvt_ = (int[])jpvt_.Clone();
        thatQR.tau_ = (DoubleVector)tau_.Clone();

        return thatQR;
    }

	/// <summary>
	/// Populates the specified <c>SerializationInfo</c> object
	/// with the data needed to serialize the target object.
	/// </summary>
	/// <param name="si">
	/// The <c>SerializationInfo</c> to populate with data.
	/// </param>
	/// <param name="ctx">
	/// The destination for this serialization.
	/// </param>
	public void GetObjectData(
		SerializationInfo si, StreamingContext ctx)
	{
		si.AddValue(PivotingName, pivoting_);
		si.AddValue(QRDecompName, QR_, 
            typeof(DoubleMatrix));
		si.AddValue(PivotIndiciesName, jpvt_, 
            typeof(int[]));
		si.AddValue(TauName, tau_, 
            typeof(DoubleVector));
	}

    // internal method
	private DoubleVector RInvx(DoubleVector x, char transa)
	{
        if(QR_.Rows < QR_.Cols)
            throw new SingularMatrixException("QR Decomposition is singular.");

        if(x.Length != QR_.Cols)
            throw new MismatchedSizeException(
                "Multiply by R inverse", QR_.Rows, QR_.Cols, x.Length);

        char uplo = 'U';
        DoubleVector y = (DoubleVector)x.Clone();
        // This solves the upper triangle of QR_ in place in y, so x itself is left unchanged.
        DotNetBlas.SolveTriSystem(
            (sbyte)uplo, (sbyte)transa, y.Length, 1, 
            QR_.DataBlock, QR_.Rows, y.DataBlock, y.Length);

        return y;
	}

    // internal method
    private void QM( DoubleMatrix M, char trans )
    {  
        char side = 'L';   // in the product the Q will be on the left 
        MatrixDotNetBlas.MultiplyByQFromQR(
            (sbyte)side, (sbyte)trans, M.Rows, M.Cols, tau_.Length, 
            QR_.DataBlock, QR_.Rows, tau_.DataBlock, M.DataBlock, M.Rows );
    }

    internal void Factor( bool pivot )
    {
         //  Compute the qr factorization of A using net lapack or fortran lapack
         //  decomposition.
        int info;
        // The returned status code is not checked, so a failed factorization raises no error here.
        if ( pivot )
            info = MatrixDotNetBlas.QRDecompWithPivoting(QR_.Rows, QR_.Cols, 
                QR_.DataBlock, QR_.Rows, jpvt_, tau_.DataBlock);
        else
            info = MatrixDotNetBlas.QRDecomp(QR_.Rows, QR_.Cols, 
                QR_.DataBlock, QR_.Rows, tau_.DataBlock);
    }

    // Member Data
    private DoubleMatrix QR_;
    private DoubleVector tau_;
    private int[] jpvt_;
    private bool pivoting_ = true;
        
    private DoubleMatrix Q_ = null;
    private DoubleMatrix R_ = null;
    private DoubleMatrix P_ = null;

    // Names used to (de)serialize
    private const string PivotingName = "Pivoting";
    private const string QRDecompName = "QRDecomp";
    private const string PivotIndiciesName = "PivotIndicies";
    private const string TauName = "Tau";

    private static LicenseChecker license = new LicenseChecker();
}

}
