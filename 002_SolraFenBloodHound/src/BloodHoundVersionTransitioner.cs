namespace SolraFen.BloodHound
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using SolraFen.Utils;

    /// <summary>
    /// Convert a BloodHound indicator's XML from one version for saving to the next version.
    /// </summary>
    public abstract class BloodHoundVersionTransform
    {
        /// <summary>
        /// For loading, this transform is the successor to this particular transform.
        ///
        /// Successor is null if this is the last transform.
        /// </summary>
        private BloodHoundVersionTransform _successor;

        /// <summary>
        /// The BloodHound version string for the version this transform applies to.
        /// </summary>
        public abstract string BloodHoundVersion { get; }

        /// <summary>
        /// The input file version number that this transform applies to.
        /// </summary>
        public abstract int FromFileVerion { get; }

        /// <summary>
        /// The output file version number that this transform produces.
        /// </summary>
        public abstract int ToFileVersion { get; }

        protected BloodHoundVersionTransform()
        {
        }

        public void HandleVersionTransform(XElement sourceData, int iFrom, int iTo)
        {
            // Applies only when the data is exactly at this transform's input version and its
            // output does not pass the target. For 9 to 12, Version9To10 runs, then asks its
            // successor for 10 to 12.
            if (FromFileVerion == iFrom && ToFileVersion <= iTo)
            {
                this.OnHandleVersioningTransform(sourceData);

                if (Successor != null)
                {
                    // After transforming, the chain continues from this transform's output
                    // version, so the successors must be ordered by version for each step to be
                    // found.
                    Successor.HandleVersionTransform(sourceData, ToFileVersion, iTo);
                }
            }
            else
            {
                // A transform that does not match passes the request on unchanged; when no
                // transform matches, the XML is left as it was.
                if (Successor != null)
                {
                    Successor.HandleVersionTransform(sourceData, iFrom, iTo);
                }
            }
        }

        protected abstract void OnHandleVersioningTransform(XElement sourceData);

        public BloodHoundVersionTransform Successor
        {
            get { return this._successor; }
            set { this._successor = value; }
        }
    }

    /// <summary>
    /// 1.02 to 1.03 introduces multiple inputs into BloodHound, so SolverIndicator must be renamed to UserSelectedIndicator
    /// </summary>
    public class Version10To11 : BloodHoundVersionTransform
    {
        protected override void OnHandleVersioningTransform(XElement sourceData)
        {
            // Renames child elements of every ConfidenceSolver at any depth, so both indicator
            // inputs move to the new names in one pass.
            foreach (XElement element in sourceData.Descendants("ConfidenceSolver"))
            {
                element.RenameChildElements("SolverIndicator", "UserSelectedIndicator");
                element.RenameChildElements("SolverIndicator2", "UserSelectedIndicator2");
            }
        }

        public override string BloodHoundVersion
        {
            get { return "1.03"; }
        }

        public override int FromFileVerion
        {
            get { return 10; }
        }

        public override int ToFileVersion
        {
            get { return 11; }
        }
    }

    public class Version11To12 : BloodHoundVersionTransform
    {
        /// <summary>
        /// The XML is unchanged between these versions; this step exists only so the chain can
        /// carry file version 11 on to 12.
        /// </summary>
        protected override void OnHandleVersioningTransform(XElement sourceData)
        {
        }

        public override string BloodHoundVersion
        {
            get { return "1.2"; }
        }

        public override int FromFileVerion
        {
            get { return 11; }
        }

        public override int ToFileVersion
        {
            get { return 12; }
        }
    }

    public class Version9To10 : BloodHoundVersionTransform
    {
        protected override void OnHandleVersioningTransform(XElement sourceData)
        {
            // Maps old LogicNode IDs to newly generated ones. The map spans every LogicTemplate,
            // so an ID already seen anywhere keeps its old value on later occurrences.
            var changedLogicIDs = new Dictionary<int, int>();

            foreach (var xll in sourceData.Descendants("LogicTemplate"))
            {
                foreach (var xnode in xll.Element("SerialNodesData").Descendants("LogicNode"))
                {
                    // Throws if a LogicNode has no ID element, or one that is not an integer.
                    int iLogicID = int.Parse(xnode.Element("ID").Value);
                    if (changedLogicIDs.ContainsKey(iLogicID) == false)
                    {
                        int iNewID = MathUtils.GenerateUniqueID();
                        changedLogicIDs[iLogicID] = iNewID;
                        xnode.Element("ID").SetValue(iNewID);

                        // References in the result structure are rewritten within this template
                        // only, so the nodes and their references stay consistent.
                        foreach (var refNodes in xll.Elements("SerialResultNodeStructure").Descendants("ID"))
                        {
                            if (int.Parse(refNodes.Value) == iLogicID)
                            {
                                refNodes.SetValue(iNewID);
                            }
                        }

                        // Orphan references receive the same rewrite, for the same reason.
                        foreach (var refOrphans in xll.Elements("SerialOrphansStructure").Descendants("ID"))
                        {
                            if (int.Parse(refOrphans.Value) == iLogicID)
                            {
                                refOrphans.SetValue(iNewID);
                            }
                        }
                    }
                    else
                    {
                        // LogicNode was already used in this LogicTemplate, so don't
                        // bother changing it.
                    }
                }
            }
        }

        public override string BloodHoundVersion
        {
            get { return "1.102"; }
        }

        public override int FromFileVerion
        {
            get { return 9; }
        }

        public override int ToFileVersion
        {
            get { return 10; }
        }
    }
}
