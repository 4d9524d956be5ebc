/*
 * Splits file-dialog style filter strings into parts and finds which part mentions a given tag.
 * Outer entries are separated by '|' and the patterns inside an entry by ';', and both paths share
 * RetrieveStringList, which fills a list the caller supplies. GetIndex uses the '|' split to
 * return the zero-based position of the first entry that contains the tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.UserControls.FileListView
{
    class FilterExtractor
    {
        public void GetFilterList(string filterString, ref List<string> pFilterArray)
        {
            RetrieveFilterList(filterString, ref pFilterArray);
        }

        public void GetFilterDetailList(string filterString, ref List<string> pFilterArray)
        {
            RetrieveFilterDetailList(filterString, ref pFilterArray);
        }

        /// <summary>
        /// The index stays 0 when the tag or filter string is empty and also when no entry matches,
        /// so a result of 0 cannot tell a match in the first entry from no match.
        /// </summary>
        public void GetIndex(string filterTag, string filterString, out int pFilterIndex)
        {
            int filterIndex = 0;
            pFilterIndex = 0;

            List<string> arrayFilter = new List<string>();

            //필터Tag가 없으면 0으로 리턴
            if (filterTag.Length == 0)
            {
                return;
            }

            //필터스트링이 없으면 0으로 리턴
            if (filterString.Length == 0)
            {
                return;
            }

            if (filterString.IndexOf('|') != -1)
            {
                //필터를 추출한다
                RetrieveFilterList(filterString, ref arrayFilter);
            }
            else
            {
                arrayFilter.Add(filterString);
            }


            // Example: in "Text|*.txt|All|*.*", tag "txt" first matches "*.txt" (case is ignored),
            // giving 1, while tag "*.*" gives 3.
            foreach (string ext in arrayFilter)
            {
                //비교루프
                if (ext.IndexOf(filterTag, StringComparison.OrdinalIgnoreCase) == -1)
                {
                    filterIndex++;
                }
                else
                {
                    //추가필터 종류 인덱스 획득완료
                    pFilterIndex = filterIndex;
                    break;
                }
            }
        }

        private void RetrieveFilterList(string filterString, ref List<string> pFilterArray)
        {
            char separator = '|';

            //CSV Format과 유사하게 구분자를 통해 추출한다
            RetrieveStringList(filterString, separator, ref pFilterArray);
        }

        private void RetrieveFilterDetailList(string filterString, ref List<string> pFilterArray)
        {
            char separator = ';';

            //CSV Format과 유사하게 구분자를 통해 추출한다
            RetrieveStringList(filterString, separator, ref pFilterArray);
        }

        private void RetrieveStringList(string filterString, char separator, ref List<string> pFilterArray)
        {
            string inputFilterString = string.Empty;

            //문자열 Element배열
            string[] split;
            int searchPos = 0;

            //인자 체크
            if (filterString.Length == 0)
            {
                return;
            }

            //대입 배열 초기화
            if (pFilterArray.Count() > 0)
            {
                pFilterArray.Clear();
            }

            inputFilterString = filterString;

            //구분자 위치 검색
            searchPos = inputFilterString.IndexOf(separator);

            if (searchPos == -1)
            {
                pFilterArray.Add(inputFilterString);
                return;
            }

            //필터스트링 파싱
            split = inputFilterString.Split(separator);

            //문자열 요소가 없을 경우
            if (split.Count() == 0)
            {
                pFilterArray.Add(inputFilterString);
                return;
            }

            //필터스트링 추출
            foreach(string ext in split)
            {
                // Split keeps empty pieces, so "a||b" yields three elements including an empty
                // one, and a trailing separator adds an empty last element.
                pFilterArray.Add(ext);
            }
        }
    }
}
