/*
 * Comparison helpers for pairs of numbers. Each evaluator holds two serialized operands, a and b,
 * and reports whether a relation chosen from the Evaluator enum holds between them, delegating the
 * test to EvaluatorUtil. Equality uses Equals, while the ordering tests use the built-in float and
 * int operators.
 */
using System;

namespace RENNOTIA.Behavior
{  
    /// <summary>
    /// Every relation compares a with b in that order, so LessThan with a = 2 and b = 3 gives true.
    /// </summary>
    [System.Serializable]
    public class FloatEvaluator : BaseEvaluator<float>
    {
        public override bool Evaluate(Evaluator eval)
        {
            switch (eval)
            {
                case Evaluator.EqualTo:
                    // Exact equality with no tolerance, so floats that differ in the last bit
                    // compare unequal. float.Equals treats NaN as equal to NaN, while every
                    // ordering test involving NaN gives false.
                    return EvaluatorUtil.EqualTo<float>(a, b);
                case Evaluator.NotEqualTo:
                    return EvaluatorUtil.NotEqualTo<float>(a, b);
                case Evaluator.LessThan:
                    return EvaluatorUtil.LessThan(a, b);
                case Evaluator.LessThanEqualTo:
                    return EvaluatorUtil.LessThanEqualTo(a, b);
                case Evaluator.GreaterThan:
                    return EvaluatorUtil.GreaterThan(a, b);
                case Evaluator.GreaterThanEqualTo:
                    return EvaluatorUtil.GreaterThanEqualTo(a, b);
            }

            // An Evaluator value not handled by a case above gives false.
            return false;
        }
    }

    [System.Serializable]
    public class IntEvaluator : BaseEvaluator<int>
    {
        public override bool Evaluate(Evaluator eval)
        {
            switch (eval)
            {
                case Evaluator.EqualTo:
                    return EvaluatorUtil.EqualTo<int>(a, b);
                case Evaluator.NotEqualTo:
                    return EvaluatorUtil.NotEqualTo<int>(a, b);
                case Evaluator.LessThan:
                    return EvaluatorUtil.LessThan(a, b);
                case Evaluator.LessThanEqualTo:
                    return EvaluatorUtil.LessThanEqualTo(a, b);
                case Evaluator.GreaterThan:
                    return EvaluatorUtil.GreaterThan(a, b);
                case Evaluator.GreaterThanEqualTo:
                    return EvaluatorUtil.GreaterThanEqualTo(a, b);
            }

            return false;
        }
    }

    
    /// <summary>
    /// The struct constraint keeps the operands as value types, so a and b are never null.
    /// </summary>
    public abstract class BaseEvaluator<T> where T : struct
    {
        public T a;
        public T b;  

        public abstract bool Evaluate(Evaluator eval);
    }
    
    public static class EvaluatorUtil
    {
        /// <summary>
        /// Uses the type's Equals, which for float and int compares the values exactly.
        /// </summary>
        public static bool EqualTo<T>(T a, T b) where T : struct
        { 
            {
                return a.Equals(b) == true;
            }  
        }

        public static bool NotEqualTo<T>(T a, T b) where T : struct
        {
            return a.Equals(b) == false;
        }

        /// <summary>
        /// The float and int overloads exist because the ordering operators cannot be applied to an
        /// unconstrained generic T.
        /// </summary>
        public static bool LessThan(float a, float b)
        {
            return a < b;
        }

        public static bool LessThan(int a, int b)
        {
            return a < b;
        }

        public static bool LessThanEqualTo(float a, float b)
        {
            return a <= b;
        }

        public static bool LessThanEqualTo(int a, int b)
        {
            return a <= b;
        }

        public static bool GreaterThan(float a, float b)
        {
            return a > b;
        }

        public static bool GreaterThan(int a, int b)
        {
            return a > b;
        }

        public static bool GreaterThanEqualTo(float a, float b)
        {
            return a >= b;
        }

        public static bool GreaterThanEqualTo(int a, int b)
        {
            return a >= b;
        }
    }
}
