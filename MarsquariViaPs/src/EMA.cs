/*
 * Exponential moving average: each add call blends the new sample in with weight 2/(n+1), so n=3
 * gives alpha 0.5.
 */
namespace Mars.quariVia.Ps
{
    public class EMA
    {
        private double alpha, val;

        public EMA(int n, double init)
        {
            alpha = 2.0 / (n + 1);
            val = init;
        }

        public double add(double v)
        {
            val = alpha * v + (1 - alpha) * val;
            return val;
        }

        public double Val
        {
            get { return val; }
        }
    }
}
