using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Least-squares solver built on an SVD. It skips zero singular values and caches the last solution
    /// for the residual methods.
    /// </summary>
    [Serializable]
    public class FloatSVDLeastSq : ICloneable, ISerializable
    {
        #region Constructors

        public FloatSVDLeastSq()
        {
            decomp_ = new FloatSVDecomp();
        }


        /// <summary>
        /// Tolerance zero means no truncation, because Truncate is only called for positive values.
        /// </summary>
        public FloatSVDLeastSq( FloatMatrix A )
        {
            Factor( A, 0 );
        }


        public FloatSVDLeastSq( FloatMatrix A, float tolerance )
        {
            Factor( A, tolerance );
        }


        #region Serialization

        private const string SolutionName = "Solution";
        private const string SVDecompName = "SVDecomp";

        public FloatSVDLeastSq( SerializationInfo si, StreamingContext ctx )
        {
            soln_ = (FloatVector)si.GetValue( SolutionName,
              typeof( FloatVector ) );
            decomp_ = (FloatSVDecomp)si.GetValue( SVDecompName,
              typeof( FloatSVDecomp ) );
        }
        #endregion

        #endregion // Constructors

        #region Properties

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
                return decomp_.Rank;
            }
        }


        /// <summary>
        /// True for full column rank (Rank equals Cols), plus a check that there are at least as
        /// many rows as columns.
        /// </summary>
        public bool IsGood
        {
            get
            {
                if( Rows < Cols || Rank < Cols )
                    return false;
                return true;
            }
        }


        public bool Fail
        {
            get
            {
                return decomp_.Fail;
            }
        }
        #endregion // Properties

        /// <summary>
        /// Computes the singular value decomposition of the matrix A for
        /// successive calls to the <B>Solve</B> method. The matrix is truncated so that
        /// all singular values are greater than or equal to tolerance.
        /// </summary>
        /// <param name= "A" > Matrix to factor.</param>
        /// <param name= "tolerance" >
        /// Singular values that are less than tolerance are truncated.
        /// </param>
        public void Factor( FloatMatrix A, float tolerance )
        {
            // Always uses the reduced SVD with both vector sets, which Solve and ResidualVector
            // need.
            decomp_ = new FloatSVDecomp( A );
            if( tolerance > 0 )
                decomp_.Truncate( tolerance );
        }


        /// <summary>
        /// Computes the singular value decomposition of the matrix A for
        /// successive calls to the <B>Solve</B> method.
        /// </summary>
        /// <param name= "A" > Matrix to factor.</param>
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
            if( b.Length != Rows )
                throw new MismatchedSizeException( "Solve SVD Least Squares.",
                  Rows, Cols, b.Length );
            // x = V · (U'b / s), with element-wise division by the positive singular values (Rank
            // counts them); an entry paired with a zero value stays zero. For example, s = (4, 0)
            // and U'b = (8, 2) give (2, 0) before multiplying by V.
            int rank = Rank;
            FloatVector coefficients = NMathFunctions.TransposeProduct( decomp_.LeftVectors, b );
            for( int i = 0; i < coefficients.Length; i++ )
                coefficients[ i ] = i < rank ? coefficients[ i ] / decomp_.SingularValues[ i ] : 0;
            soln_ = NMathFunctions.Product( decomp_.RightVectors, coefficients );
            return soln_;
        }


        /// <summary>
        /// This method calculates the difference <B>Ax</B> - <B>b</B>; calculating the "left-over" or residual
        /// vector from the least squares calculation.
        /// </summary>
        public FloatVector ResidualVector( FloatVector b )
        {
            // A·x is rebuilt as U·(s ∘ V'x) from the last soln_, so this is only valid after
            // Solve; s is cut to the columns V keeps after truncation.
            FloatVector sVTx = NMathFunctions.TransposeProduct( decomp_.RightVectors, soln_ ) *
                decomp_.SingularValues[ new Slice( 0, decomp_.RightVectors.Cols ) ];
            return NMathFunctions.Product( decomp_.LeftVectors, sVTx ) - b;
        }


        /// <summary>
        /// This method calculates the norm squared of the residual vector <B>Ax</B> - <B>b</B>
        /// from the least-squared calculation; that is, it calculates | <B>Ax</B> - <B>b</B> |^2.
        /// </summary>
        public float ResidualNormSqr( FloatVector b )
        {
            FloatVector residVec = ResidualVector( b );
            // Accumulated in double to limit rounding in float sums.
            double ssq = 0;
            for( int i = 0; i < residVec.Length; ++i )
                ssq += residVec[ i ] * residVec[ i ];
            return (float)ssq;
        }


        public object Clone()
        {
            FloatSVDLeastSq clone = new FloatSVDLeastSq();
            clone.decomp_ = (FloatSVDecomp)decomp_.Clone();
            if( soln_.Length > 0 )
                clone.soln_ = (FloatVector)soln_.Clone();
            else
                clone.soln_ = new FloatVector( 0 );
            return clone;
        }


        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( SVDecompName, decomp_, decomp_.GetType() );
            if( soln_ == null )
                soln_ = new FloatVector( 0 );
            si.AddValue( SolutionName, soln_, soln_.GetType() );
        }

        #region Private methods, properties, and fields

        private FloatSVDecomp decomp_;
        private FloatVector soln_ = new FloatVector( 0 );

        private static LicenseChecker license = new LicenseChecker();

        #endregion

    }
}
