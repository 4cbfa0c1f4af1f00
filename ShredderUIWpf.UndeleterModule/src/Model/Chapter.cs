/*
 * Groups recoverable files of one category into an observable list, tracks whether the group is
 * expanded, and converts between a file's extension category and its group category. Changes to
 * any chapter's list are forwarded through one static event, so a single subscription sees the
 * changes of every chapter. The two static mapping methods are inverses of each other for the
 * seven categories they list.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using ShredderUIWpf.Common.Model;
using System.Collections.Specialized;

namespace ShredderUIWpf.UndeleterModule.Model
{
    public class Chapter : NotificationObject
    {
        public Chapter(ChapterType chapterType)
        {
            _chapterType = chapterType;
            // Assigns through the Content setter rather than the field, so the first list is
            // already subscribed and its changes reach ContentChanged from construction on.
            Content = new ObservableList<FileInfoToRecover>();
        }

        private ObservableList<FileInfoToRecover> _content;
        private bool _isExpanded;
        private ChapterType _chapterType;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set 
            { 
                _isExpanded = value;
                // Raised on every assignment, even when the value is unchanged, so bound views are
                // notified each time.
                RaisePropertyChanged(() => IsExpanded);
            }
        }


        /// <summary>
        /// Each assignment subscribes to the new list's changes; the old list's handler is not
        /// removed, so its changes still raise ContentChanged.
        /// </summary>
        public ObservableList<FileInfoToRecover> Content
        {
            get { return _content; }
            set 
            { 
                _content = value;
                // The value must not be null, because its ObservableCollection is read here to
                // subscribe.
                _content.ObservableCollection.CollectionChanged += ContentCollectionChanged;

            }
        }

        /// <summary>
        /// The chapter a file goes to, from its extension's category.
        /// </summary>
        public static ChapterType ExtensionTypeToChapterType(ExtensionType type)
        {
            // For example, ExtensionType.Audio maps to ChapterType.Audios, and
            // ChapterTypeToExtensionType maps Audios back to Audio.
            switch (type)
            {
                case ExtensionType.Archive:
                    return ChapterType.Archives;
                case ExtensionType.Document:
                    return ChapterType.Documents;
                case ExtensionType.Image:
                    return ChapterType.Images;
                case ExtensionType.Other:
                    return ChapterType.Other;
                case ExtensionType.Audio:
                    return ChapterType.Audios;
                case ExtensionType.Video:
                    return ChapterType.Videos;
                case ExtensionType.Web:
                    return ChapterType.Web;
                default:
                    // Reached only for an ExtensionType value that none of the cases list, such as
                    // one cast from an undefined integer.
                    throw new Exception("");
            }
        }

        public static ExtensionType ChapterTypeToExtensionType(ChapterType type)
        {
            switch (type)
            {
                case ChapterType.Archives:
                    return ExtensionType.Archive;
                case ChapterType.Documents:
                    return ExtensionType.Document;
                case ChapterType.Images:
                    return ExtensionType.Image;
                case ChapterType.Other:
                    return ExtensionType.Other;
                case ChapterType.Audios:
                    return ExtensionType.Audio;
                case ChapterType.Videos:
                    return ExtensionType.Video;
                case ChapterType.Web:
                    return ExtensionType.Web;
                default:
                    // Reached only for a ChapterType value that none of the cases list.
                    throw new Exception("");
            }
        }

        public ChapterType ChapterType
        {
            get { return _chapterType; }
            set
            {
                _chapterType = value;
                // Like IsExpanded, this notifies without comparing the old and new values, and the
                // files already in Content are left where they are.
                RaisePropertyChanged(() => ChapterType);
            }
        }

        /// <summary>
        /// The static event starts with an empty delegate so it can be raised without a null check;
        /// it is shared by all chapters, and the chapter is passed as the sender.
        /// </summary>
        private static EventHandler<NotifyCollectionChangedEventArgs> contentChanged = delegate { };
        private void ContentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The original change arguments are passed on unchanged, so listeners see the list's
            // action and the items involved.
            contentChanged(this, e);
        }

        public static event EventHandler<NotifyCollectionChangedEventArgs> ContentChanged
        {
            add { contentChanged += value; }
            remove { contentChanged -= value; }
        }
    }
}
