/*
 * Two result-code enums, one for test outcomes and one for fix outcomes.
 */
namespace BrivoDor.Common
{
    /// <summary>
    /// Numeric values differ from Fix_Result (user_skipped is 3 here, 2 there), so convert by name.
    /// </summary>
    internal enum Test_Result { test_success = 0, test_failed = 1, problem_detected = 2, user_skipped = 3, unknown = 4 };
    internal enum Fix_Result { fix_success = 0, fix_failure = 1, user_skipped = 2, unknown = 3};
}
