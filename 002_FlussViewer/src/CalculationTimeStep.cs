/*
 * Holds one calculation time step, with its number, display text and iteration count; all three
 * are set once, through the constructor.
 */
namespace FlussViewer
{
    class CalculationTimeStep
    {
        public int TimeStep { get; private set; }
        public string Description { get; private set; }

        public int NumIterations { get; private set; }

        public CalculationTimeStep(int timeStep, string description, int numIterations)
        {
            TimeStep = timeStep;
            Description = description;
            NumIterations = numIterations;
        }
    }
}
