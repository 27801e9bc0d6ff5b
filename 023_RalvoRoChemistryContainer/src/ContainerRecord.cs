/*
 * Holds the data needed to rebuild a container's contents: the drug ids it was created with and
 * the artifact records it holds. The parameterless constructor leaves both lists null.
 */
using System;
using RalvoRo.ChemistryEngine.Interface;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer {
    /// <summary>
    /// 容器信息的记录
    /// </summary>
    public class ContainerRecord {

        /// <summary>
        /// 创建容器的药品ID的记录
        /// </summary>
        /// <value>The drug I ds.</value>
        public List<String> drugIDs {
            get;
            private set;
        }

        /// <summary>
        /// 容器中的artifact的记录
        /// </summary>
        /// <value>The artifacts.</value>
        public List<ChemArtifactRecord> artifacts {
            get;
            private set;
        }

        /// <summary>
        /// Stores the given lists as they are, without copying or null checks.
        /// </summary>
        public ContainerRecord(List<String> drugIDs,List<ChemArtifactRecord> artifacts) {
            this.drugIDs = drugIDs;
            this.artifacts = artifacts;
        }

        public ContainerRecord() {
            
        }
    }
}
