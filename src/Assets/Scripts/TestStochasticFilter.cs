/*
 * Drives a set of independent StochasticEventFilter instances with a fixed mix of event priorities
 * every frame and plots their approval rates with DebugGraph. Start builds the filters and zeroes
 * the counters, waits two seconds, then loops forever, once per frame. In each pass, every filter
 * gets its batch of ApproveEvent calls through TestApproval, which raises that filter's approval
 * count and the approval and attempt counts for the event's priority. All counters keep adding up
 * and are never reset, so the logged averages are long-run ratios rather than per-frame ones.
 */
using System.Collections;
using Pelnevia.Framework.Analytics;
using Pelnevia.Downhill.Analytics;
using UnityEngine;

/// <summary>
/// Testing the stochastic filter.
/// </summary>
public class TestStochasticFilter : MonoBehaviour
{
    private StochasticEventFilter[] m_filter;
    /// <summary>
    /// Total approvals for each filter index since start. Start sizes this array to match m_filter,
    /// and TestApproval indexes both arrays with the same index.
    /// </summary>
    private int[] m_filterApprovals;

    /// <summary>
    /// Approval counts for each EventPriority value, summed over all filters. Each one pairs with
    /// the m_filterTest* attempt count of the same priority below.
    /// </summary>
    private int m_filterApprovalsHighest;
    private int m_filterApprovalsHigh;
    private int m_filterApprovalsMedium;
    private int m_filterApprovalsLow;
    private int m_filterApprovalsLowest;

    /// <summary>
    /// Attempt counts for each priority. TestApproval raises the matching one on every call for
    /// that priority, whether or not the event was approved.
    /// </summary>
    private int m_filterTestHighest;
    private int m_filterTestHigh;
    private int m_filterTestMedium;
    private int m_filterTestLow;
    private int m_filterTestLowest;
    
    /// <summary>
    /// Number of independent filters under test, which also sets the length of both arrays.
    /// </summary>
    [SerializeField]
    private int m_testFilterCount = 5;
    /// <summary>
    /// Passed unchanged to every filter's constructor.
    /// </summary>
    [SerializeField]
    private int m_maxEventsPerSession = 100;

	private IEnumerator Start()
    {
        // Profile is read again on every TestApproval call below, so each call uses whatever
        // priority the provider returns at that moment.
        ITrackingProfileProvider profileProvider = new UnityRemoteProfileProvider("Unity");

        m_filter = new StochasticEventFilter[m_testFilterCount];
        m_filterApprovals = new int[m_testFilterCount];

        m_filterApprovalsHighest = 0;
        m_filterApprovalsHigh = 0;
        m_filterApprovalsMedium = 0;
        m_filterApprovalsLow = 0;
        m_filterApprovalsLowest = 0;

        // Counts loop passes starting at 1, so the first logged average divides by the filter
        // count rather than by zero.
        int filterTests = 1;

        m_filterTestHighest = 0;
        m_filterTestHigh = 0;
        m_filterTestMedium = 0;
        m_filterTestLow = 0;
        m_filterTestLowest = 0;

        for (int i = 0; i < m_filter.Length; i++)
        {
            m_filter[i] = new StochasticEventFilter(m_maxEventsPerSession);
        }

        yield return new WaitForSeconds(2f);

		while (true)
		{
            // Reset every frame but filled from the cumulative per-filter counts, so it holds the
            // total approvals across all filters since start.
            int sumApproval = 0;

			for(int i=0; i<m_filter.Length; i++)
            {
                // Filters at indices 0, 3, 6 and so on get three extra calls per frame. With the
                // default 5 filters, indices 0 and 3 get 41 calls a frame and the others get 38.
                if(i % 3 == 0)
                {
                    TestApproval(i, profileProvider.Profile.GameplayModePriority);
                    TestApproval(i, profileProvider.Profile.GameplayModePriority);
                    TestApproval(i, profileProvider.Profile.UIPriority);
                }

                TestApproval(i, profileProvider.Profile.FinishPriority);
                TestApproval(i, profileProvider.Profile.ResetPlayerPriority);

                TestApproval(i, profileProvider.Profile.CrashPriority);
                TestApproval(i, profileProvider.Profile.CrashPriority);
                TestApproval(i, profileProvider.Profile.CrashPriority);

                TestApproval(i, profileProvider.Profile.CrashPriority);
                TestApproval(i, profileProvider.Profile.CrashPriority);
                TestApproval(i, profileProvider.Profile.CrashPriority);
                TestApproval(i, profileProvider.Profile.CrashPriority);

                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                TestApproval(i, profileProvider.Profile.PlayerPathPriority);
                sumApproval += m_filterApprovals[i];
            }
            // Mean approvals per filter per frame. For example, 5 filters at pass 10 with 1500
            // total approvals gives 1500 / (10 × 5) = 30.
            DebugGraph.Log("Average Filter", ((float)sumApproval) / ((float)filterTests * m_filter.Length));
            DebugGraph.Log("Iterations", filterTests);
            // Integer division, so this is the cumulative approvals per filter with the fraction
            // dropped.
            DebugGraph.Log("Approvals", sumApproval / m_filter.Length);

            // Share of events of each priority approved since start, over all filters, in the
            // range 0 to 1.
            DebugGraph.Log("Average Filter Highest", ((float)m_filterApprovalsHighest) / ((float)m_filterTestHighest));
            DebugGraph.Log("Average Filter High", ((float)m_filterApprovalsHigh) / ((float)m_filterTestHigh));
            DebugGraph.Log("Average Filter Medium", ((float)m_filterApprovalsMedium) / ((float)m_filterTestMedium));
            DebugGraph.Log("Average Filter Low", ((float)m_filterApprovalsLow) / ((float)m_filterTestLow));
            DebugGraph.Log("Average Filter Lowest", ((float)m_filterApprovalsLowest) / ((float)m_filterTestLowest));

            // Raised after logging, so pass n is logged as n and the next pass divides by n + 1.
            filterTests++;
			// Returning null resumes the loop on the next frame.
			yield return null;
		}
	}

    /// <summary>
    /// Asks the filter at index to approve one event, then tallies the result. A priority outside
    /// the five named cases still counts for the filter but adds to no per-priority tally.
    /// </summary>
    private void TestApproval(int index, EventPriority prio)
    {
        bool approval = m_filter[index].ApproveEvent(prio);
        if (approval) {
            m_filterApprovals[index]++;
        }

        switch(prio) {
            case EventPriority.Highest:
                if (approval) {
                    m_filterApprovalsHighest++;
                }
                m_filterTestHighest++;
                break;
            case EventPriority.High:
                if (approval) {
                    m_filterApprovalsHigh++;
                }
                m_filterTestHigh++;
                break;
            case EventPriority.Medium:
                if (approval) {
                    m_filterApprovalsMedium++;
                }
                m_filterTestMedium++;
                break;
            case EventPriority.Low:
                if (approval) {
                    m_filterApprovalsLow++;
                }
                m_filterTestLow++;
                break;
            case EventPriority.Lowest:
                if (approval) {
                    m_filterApprovalsLowest++;
                }
                m_filterTestLowest++;
                break;
            default:
                break;
        }
    }
}
