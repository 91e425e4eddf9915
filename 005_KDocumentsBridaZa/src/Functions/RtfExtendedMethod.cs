/*
 * Rewrites RTF text so that it uses one font at one size. NRtfTree parses the text, and GetElem
 * walks the tree setting every \fs to 14 half-points and every \f to font 0. It also drops the
 * groups that follow the font table's first entry and names that entry Arial. The changed tree is
 * then written back out as RTF.
 */
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;

namespace KDocuments.BridaZa.Functions
{
    public class RtfExtendedMethod
    {
        /// <summary>
        /// Set for the length of a call, so a call that arrives while another is in progress
        /// returns its input untouched.
        /// </summary>
        static bool isCorrecting = false;

        public static string CorrectingRTF (string rtfStr)
        {
            if (isCorrecting)
            {
                return rtfStr;
            } else
            {
                isCorrecting = true;
            }
            
            try
            {
                RtfTree rtfTree = new RtfTree();
                rtfTree.LoadRtfText(rtfStr.ToString());

                // Children are visited from last to first. When the font-table step removes later
                // siblings, only nodes already visited go, and no index still to be visited
                // shifts.
                for (int i = rtfTree.RootNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    GetElem(rtfTree.RootNode.ChildNodes[i], "");
                }

                return rtfTree.Rtf;
            }
            finally
            {
                // Reset even when parsing or the walk throws, so later calls are still corrected.
                isCorrecting = false;
            }

            
        }

        static private void GetElem(RtfTreeNode parent, string test = "")
        {
            if (parent.HasParameter && parent.NodeKey == "fs")
            {
                parent.Parameter = 14;
            }

            //{\rtf1\ansi\ansicpg1252\deff0\nouicompat{\fonttbl{\f0\fswiss\fcharset0 Arial;}
            if (parent.NodeKey == "fonttbl")
            {
                // Skips the first font group after the fonttbl keyword, then removes the unbroken
                // run of groups that follows it.
                RtfTreeNode next = parent.NextSibling;

                if (next != null)
                {
                    next = next.NextSibling;
                }

                while (next != null && next.NodeType == RtfNodeType.Group)
                {
                    RtfTreeNode temp = next;
                    next = next.NextSibling;
                    temp.ParentNode.RemoveChild(temp);
                    
                }

                // Returns to the first font group, where every font number becomes 0 and every
                // text node becomes Arial.
                next = parent.NextSibling;
                foreach (RtfTreeNode node in next.ChildNodes)
                {
                    if (node.NodeType == RtfNodeType.Keyword && node.NodeKey == "f")
                    {
                        node.Parameter = 0;
                    }

                    if (node.NodeType == RtfNodeType.Text)
                    {
                        node.NodeKey = "Arial";
                    }
                }
            }
            else
            if (parent.NodeKey == "f")
            {
                parent.Parameter = 0;
            }

            for (int i = parent.ChildNodes.Count - 1; i >= 0; i--)
            {
                GetElem(parent.ChildNodes[i], test + ".");
            }
        }
    }
}
