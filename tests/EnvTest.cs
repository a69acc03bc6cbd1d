namespace Tests
{
    /// <summary>Every test class starts from the temporary machine of TestEnv.</summary>
    public abstract class EnvTest
    {
        protected EnvTest()
        {
            TestEnv.SetUp();
        }
    }
}
