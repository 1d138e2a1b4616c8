using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Least-squares solver built on a QR decomposition. Rank is fixed at factor time from the
    /// diagonal of R, and Solve caches its result in soln_ so ResidualVector can reuse it.
    /// </summary>
    [Serializable]
    public class FloatQRLeastSq : ICloneable, ISerializable
    {
        public FloatQRLeastSq()
        {
            decomp_ = new FloatQRDecomp();
        }


        /// <summary>
        /// A tolerance of zero counts a diagonal entry of R as rank-deficient only when it is
        /// exactly zero.
        /// </summary>
        public FloatQRLeastSq( FloatMatrix A )
        {
            Factor( A, 0 );
        }


        public FloatQRLeastSq( FloatMatrix A, float tolerance )
        {
            Factor( A, tolerance );
        }

        #region Serialization

        private const string SolutionName = "Solution";
        private const string QRDecompName = "QRDecomp";
        private const string RankName = "Rank";


        /// <summary>
        /// Reads the same three entries GetObjectData writes. Renaming any of the name constants
        /// breaks already-serialized data.
        /// </summary>
        public FloatQRLeastSq( SerializationInfo si, StreamingContext ctx )
        {
            soln_ = (FloatVector)si.GetValue( SolutionName, typeof( FloatVector ) );
            decomp_ = (FloatQRDecomp)si.GetValue( QRDecompName, typeof( FloatQRDecomp ) );
            rank_ = si.GetInt32( RankName );
        }

        #endregion

        #region Public Methods and Properties

        public int Rows
        {
            get
            {
                return decomp_.Rows;
            }
        }


        public int Cols
        {
            get
            {
                return decomp_.Cols;
            }
        }


        public int Rank
        {
            get
            {
                return rank_;
            }
        }


        /// <summary>
        /// Needs at least as many rows as columns and full column rank. For example, a 5x3 matrix
        /// whose R has a zero third diagonal has rank 2 and is not good.
        /// </summary>
        public bool IsGood
        {
            get
            {
                if( Rows < Cols || rank_ < Cols )
                    return false;
                return true;
            }
        }


        /// <summary>
        /// Calculates the decomposition of matrix A.
        /// </summary>
        /// <param name= "A" > FloatMatrix to factor.</param>
        /// <param name= "tolerance" >
        /// The threshold value for the R matrix diagonal values' absolute values.  If a diagonal
        /// value equals or is less than -tolerance or equals or is greater than tolerance,
        /// tolerance is triggered and the rank of R is assumed to be the index of the diagonal value.
        /// </param>
        public void Factor( FloatMatrix A, float tolerance )
        {
            // The old decomposition is replaced before the rank is recomputed, so Rows and Cols
            // below refer to A.
            decomp_ = new FloatQRDecomp( A );

            FloatMatrix R = decomp_.R;
            // R has min(Rows, Cols) diagonal entries. For a 2x4 matrix only R[0,0] and R[1,1] are
            // scanned.
            int maxCol = ( Rows < Cols ) ? Rows : Cols;

            rank_ = 0;
            // The rank stops at the first diagonal entry at or below tolerance. Later entries are
            // never examined, so a small entry followed by large ones still ends the count.
            for( ; rank_ < maxCol; ++rank_ )
            {
                if( Math.Abs( R[ rank_, rank_ ] ) <= tolerance )
                    break;
            }
        }


        /// <summary>
        /// Calculates the decomposition of matrix A.
        /// </summary>
        /// <param name= "A" > FloatMatrix to factor.</param>
        public void Factor( FloatMatrix A )
        {
            Factor( A, 0 );
        }


        ///<summary>
        /// Solve the system of equations <B>A</B>x = <B>b</B>, where <B>A</B> is a matrix
        /// (the least squares coefficient matrix given in the constructor for this class).
        /// </summary>
        public FloatVector Solve( FloatVector b )
        {
            // The exception text names Cholesky even though this is the QR solver.
            if( b.Length != Rows )
                throw new MismatchedSizeException( "Solve Cholesky Least Squares.",
                  Rows, Cols, b.Length );

            // The steps are Q'b, then back-substitution with R, then undoing the column
            // permutation. The order matches A·P = Q·R.
            FloatVector QTb = decomp_.QTx( b );
            soln_ = decomp_.Px( decomp_.RInvx( QTb ) );
            return soln_;
        }


        /// <summary>
        /// This method calculates the difference <B>Ax</B> - <B>b</B>; calculating the "left-over" or residual
        /// vector from the least squares calculation.
        /// </summary>
        public FloatVector ResidualVector( FloatVector b )
        {
            // Rebuilds A·x from the factors by reversing the Solve steps. It uses the last soln_,
            // so Solve must be called first with the same b. Before any Solve, soln_ has length
            // zero.
            return decomp_.Qx( decomp_.Rx( decomp_.PTx( soln_ ) ) ) - b;
        }


        /// <summary>
        /// This method calculates the norm squared of the residual vector <B>Ax</B> - <B>b</B>
        /// from the least-squared calculation; that is, it calculates | <B>Ax</B> - <B>b</B> |^2.
        /// </summary>
        public float ResidualNormSqr( FloatVector b )
        {
            FloatVector residVec = ResidualVector( b );
            // The sum is accumulated in double so that many float squares add up with less
            // rounding loss. Only the final result is narrowed back to float.
            double ssq = 0;
            for( int i = 0; i < residVec.Length; ++i )
                ssq += residVec[ i ] * residVec[ i ];
            return (float)ssq;
        }


        public object Clone()
        {
            FloatQRLeastSq clone = new FloatQRLeastSq();
            clone.decomp_ = (FloatQRDecomp)decomp_.Clone();
            clone.rank_ = rank_;
            // A zero-length solution gets a fresh empty vector instead of a clone.
            if( soln_.Length > 0 )
                clone.soln_ = (FloatVector)soln_.Clone();
            else
                clone.soln_ = new FloatVector( 0 );

            return clone;
        }


        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( QRDecompName, decomp_, decomp_.GetType() );

            // A null solution is replaced by an empty vector so that the deserializing constructor
            // always finds a FloatVector.
            if( soln_ == null )
                soln_ = new FloatVector( 0 );
            si.AddValue( SolutionName, soln_, soln_.GetType() );
            si.AddValue( RankName, rank_ );
        }

        #endregion

        #region Private Methods and Properties

        private FloatQRDecomp decomp_;
        private int rank_;
        private FloatVector soln_ = new FloatVector( 0 );
        private static LicenseChecker license = new LicenseChecker();

        #endregion
    }
}
