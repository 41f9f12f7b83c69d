/*
 * Adds a file-list check on top of the work-order job comparison. The constructor registers a
 * JobTaskFiles entry beside the inherited JobTaskBase check. The public FilesAreEqual stores both
 * jobs and then runs the same parameterless check that Checks invokes.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DMA.Common.Constants;
using CyveRo.Mobile.Core.Constants;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.BackOfficeComparison;

namespace CyveRo.Mobile.Core.Sal
{
    public class WOJobTaskComparisonService : JobTaskComparisonService<WOJobTask>, IWOJobTaskComparisonService
    {
        private readonly IBackOfficeComparisonService<WOJobTaskFile> woJobTaskFileComparisonService;
        protected readonly JobTaskTaskComparisonService jobTaskTaskComparisonService;

        public WOJobTaskComparisonService(IBackOfficeComparisonService<WOJobTaskFile> woJobTaskFileComparisonService, IBackOfficeComparisonService<DMA.Common.Models.WorkOrderJobTask> jobTaskTaskComparisonService) : base(jobTaskTaskComparisonService)
        {
            this.woJobTaskFileComparisonService = woJobTaskFileComparisonService;
            // Checks already holds the base entry because the base constructor runs first. The
            // method group binds to the parameterless FilesAreEqual overload, since Checks holds
            // Func<bool> values.
            Checks.Add(BackOfficeComparisonType.JobTaskFiles, FilesAreEqual);
        }

        public bool FilesAreEqual(WOJobTask currentInstance, WOJobTask backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            return FilesAreEqual();
        }

        private bool FilesAreEqual()
        {
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                if ((CurrentInstance.Files is null || CurrentInstance.Files.Count == 0) && (BackOfficeInstance.Files is null || BackOfficeInstance.Files.Count == 0))
                {
                    return true;
                }
                else if (CurrentInstance.Files != null && BackOfficeInstance.Files != null && CurrentInstance.Files.Count == BackOfficeInstance.Files.Count)
                {
                    foreach (var file in CurrentInstance.Files)
                    {
                        // Files are paired by exact DownloadUrl, not by position, and
                        // FirstOrDefault takes the first match. A current file with no matching
                        // URL returns false before the per-file comparer is reached.
                        var att = BackOfficeInstance.Files.FirstOrDefault(x => x.DownloadUrl == file.DownloadUrl);
                        if (att is null)
                            return false;
                        if (!woJobTaskFileComparisonService.IsEqual(file, att))
                            return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
