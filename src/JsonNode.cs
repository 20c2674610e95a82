/*
 * Wraps a JsonNode and a JsonNode.Enumerator over it so that the node's entries can be walked as
 * KeyValuePair<string, JsonNode> items. The constructor stores the node and, if the node is not
 * null, gets an enumerator from its CreateEnumerator. Every stepping and reading method then
 * forwards to that inner enumerator, so the position is held only there. The factory methods each
 * build a new PairEnumerator on the same stored node. The reset-style methods rebuild the inner
 * enumerator from the node. Release, Dispose and Discard clear both fields, and after that the
 * reset-style methods do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public abstract partial class JsonNode
{
    public partial class PairEnumerator : System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>>, System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, JsonNode>>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Returns a separate PairEnumerator on the same node. Stepping the returned object does
        /// not move this one, because its constructor calls CreateEnumerator again.
        /// </summary>
        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> GetPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator GetItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Forwards to the inner enumerator's CurrentPair method. The result depends on how far
        /// this wrapper has been stepped.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, JsonNode> CurrentPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.CurrentPair();
        }

        public void Release()
        {
            // Clearing the node makes every later reset-style call skip its rebuild, because each
            // one first checks that the node is not null.
            VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV = null;
            // Sets the inner enumerator back to its default value, so it no longer comes from the
            // released node.
            WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = default(JsonNode.Enumerator);
        }

        /// <summary>
        /// Has the same effect as Release and Discard: both fields are cleared. A disposed wrapper
        /// cannot be restarted, so a new one has to be built from a node.
        /// </summary>
        public void Dispose()
        {
            VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV = null;
            WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = default(JsonNode.Enumerator);
        }

        /// <summary>
        /// A non-generic IEnumerator variant. Like the generic factories, it returns a wrapper
        /// whose constructor calls CreateEnumerator on the stored node.
        /// </summary>
        private System.Collections.IEnumerator CloneItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> ClonePairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator CopyItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator NewItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator RestartItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Forwards to CurrentPairCopy instead of CurrentPair, and returns the result as the same
        /// KeyValuePair type.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, JsonNode> CopyCurrentPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.CurrentPairCopy();
        }

        /// <summary>
        /// Returns the inner enumerator's CurrentValue, typed only as object.
        /// </summary>
        private object CurrentValue()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.CurrentValue();
        }

        /// <summary>
        /// Reads the inner enumerator's Current property directly. CurrentPair, PresentPair and
        /// LatestPair call its CurrentPair method instead.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, JsonNode> ActivePair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.Current;
        }

        /// <summary>
        /// Uses the same source as CopyCurrentPair, but returns the result typed as object.
        /// </summary>
        private object BoxedCopy()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.CurrentPairCopy();
        }

        public System.Collections.Generic.KeyValuePair<string, JsonNode> LatestPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.CurrentPair();
        }

        /// <summary>
        /// A null node is accepted. The node field becomes null and no enumerator is created, so
        /// the inner field keeps whatever value it already had.
        /// </summary>
        internal PairEnumerator(JsonNode node)
        {
            VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV = node;
            // Compares through JsonNode.NotEqual rather than the != operator. Whatever that method
            // decides counts as null controls whether an enumerator is created.
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        private object BoxedPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.Current;
        }

        /// <summary>
        /// Returns the inner enumerator's MoveNext result, which tells the caller whether a pair
        /// can be read after the step.
        /// </summary>
        public bool Next()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.MoveNext();
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> CopyPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Plays the same role as Next but goes through the inner enumerator's Advance method, and
        /// returns its result unchanged.
        /// </summary>
        public bool AdvanceNext()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.Advance();
        }

        public void Discard()
        {
            VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV = null;
            WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = default(JsonNode.Enumerator);
        }

        /// <summary>
        /// Forwards to GetPair on the inner enumerator. BoxedPeek calls the same method but returns
        /// object.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, JsonNode> PeekPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.GetPair();
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> NewPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Starts iteration over by replacing the inner enumerator with a new one from
        /// CreateEnumerator, rather than resetting it in place. Any position reached so far is
        /// lost. If the node is null, because it was never set or was cleared by Release, the call
        /// does nothing.
        /// </summary>
        public void Restart()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        /// <summary>
        /// Has the same body as Restart. Reload, Renew, Refresh, Reinitialize and ResetState repeat
        /// it too, so a change to restart behaviour has to be made in each of them.
        /// </summary>
        public void Rewind()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        private System.Collections.IEnumerator FreshItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Rebuilds the inner enumerator from the stored node, exactly as Restart does.
        /// </summary>
        public void Reload()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        public void Renew()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> RestartPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Rebuilds the inner enumerator from the stored node, exactly as Restart does.
        /// </summary>
        public void Refresh()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> FreshPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator IterateItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        public void Reinitialize()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        /// <summary>
        /// Forwards to Step on the inner enumerator and returns its result.
        /// </summary>
        public bool StepNext()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.Step();
        }

        /// <summary>
        /// Returns the inner enumerator's TryAdvance result without interpreting it.
        /// </summary>
        public bool TryNext()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.TryAdvance();
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> IteratePairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        public System.Collections.Generic.KeyValuePair<string, JsonNode> PresentPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.CurrentPair();
        }

        /// <summary>
        /// Forwards to FetchPair. BoxedFetch calls the same method but returns object.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, JsonNode> FetchPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.FetchPair();
        }

        /// <summary>
        /// Returns the inner enumerator's ReadPair typed as object. The public ReadPair returns the
        /// KeyValuePair-typed form.
        /// </summary>
        private object BoxedRead()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.ReadPair();
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> EnumeratePairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> ListPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> WalkPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Rebuilds the inner enumerator from the stored node, exactly as Restart does.
        /// </summary>
        public void ResetState()
        {
            if (JsonNode.NotEqual(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV, null))
            {
                WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV = VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV.CreateEnumerator();
            }
        }

        /// <summary>
        /// Returns the inner enumerator's ReadValue typed as object.
        /// </summary>
        private object BoxedValue()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.ReadValue();
        }

        private object BoxedPeek()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.GetPair();
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, JsonNode>> ScanPairs()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator EnumerateItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        private System.Collections.IEnumerator ListItems()
        {
            return new JsonNode.PairEnumerator(VVVVVVVWWWWVWVVWVWVWVVVWWWWWVVVWWVVWWWWWWVVVWVV);
        }

        /// <summary>
        /// Forwards to the inner enumerator's ReadPair, the same call that BoxedRead makes.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, JsonNode> ReadPair()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.ReadPair();
        }

        /// <summary>
        /// The explicit non-generic Current reads the inner enumerator's Current property, so it
        /// returns the same pair as ActivePair and BoxedPair.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.Current;
            }
        }

        /// <summary>
        /// Returns the inner enumerator's FetchPair result typed as object.
        /// </summary>
        private object BoxedFetch()
        {
            return WVWVVVWVWWWWVVVVVWWWWWVWVVWWVVWWVWWWVWVVWWWVWVV.FetchPair();
        }
    }
}
