/*
 * Stand-in for the three kernel32.dll functions the project calls, built as libkernel32.so:
 * OutputDebugString writes to stderr; GetPrivateProfileString and WritePrivateProfileString
 * read and write a real INI file ("[section]" lines, then "key=value" lines; section and key
 * names compare without regard to case).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define LINE_LEN 1024

void OutputDebugString(const char *text)
{
    fprintf(stderr, "%s\n", text);
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* Is line the header of section? */
static int is_section(const char *line, const char *section)
{
    char copy[LINE_LEN];
    snprintf(copy, sizeof copy, "%s", line);
    char *s = trim(copy);
    size_t len = strlen(s);
    if (len < 2 || s[0] != '[' || s[len - 1] != ']')
        return -1;
    s[len - 1] = 0;
    return strcasecmp(trim(s + 1), section) == 0;
}

/* The value of key if line is "key=value", else NULL; uses buffer. */
static char *key_value(const char *line, const char *key, char *buffer)
{
    snprintf(buffer, LINE_LEN, "%s", line);
    char *eq = strchr(buffer, '=');
    if (!eq)
        return NULL;
    *eq = 0;
    return strcasecmp(trim(buffer), key) == 0 ? trim(eq + 1) : NULL;
}

/* The file's lines, without their line ends; none when it cannot be read. */
static int load(const char *path, char ***lines)
{
    char line[LINE_LEN];
    int n = 0;
    FILE *f = fopen(path, "r");
    *lines = NULL;
    if (!f)
        return 0;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        *lines = realloc(*lines, (n + 1) * sizeof **lines);
        (*lines)[n++] = strdup(line);
    }
    fclose(f);
    return n;
}

/* The line of key in section, or -1; section_end is the line after the section's last, or -1
 * when the section is missing. */
static int find(char **lines, int n, const char *section, const char *key, int *section_end)
{
    char buffer[LINE_LEN];
    int in_section = 0, key_line = -1;
    *section_end = -1;
    for (int i = 0; i < n; i++) {
        int header = is_section(lines[i], section);
        if (header >= 0)
            in_section = header;
        else if (in_section && key_line < 0 && key_value(lines[i], key, buffer))
            key_line = i;
        if (in_section)
            *section_end = i + 1;
    }
    return key_line;
}

static void release(char **lines, int n)
{
    for (int i = 0; i < n; i++)
        free(lines[i]);
    free(lines);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char buffer[LINE_LEN], **lines;
    int n = load(path, &lines), section_end;
    int key_line = find(lines, n, section, key, &section_end);
    const char *value = key_line >= 0 ? key_value(lines[key_line], key, buffer) : def ? def : "";
    if (size > 0)
        snprintf(ret, size, "%s", value);
    release(lines, n);
    return size > 0 ? (int)strlen(ret) : 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value,
                               const char *path)
{
    char **lines;
    int n = load(path, &lines), section_end;
    int key_line = find(lines, n, section, key, &section_end);
    FILE *f = fopen(path, "w");
    if (!f) {
        release(lines, n);
        return 0;
    }
    for (int i = 0; i < n; i++) {
        if (i == key_line)
            fprintf(f, "%s=%s\n", key, value);
        else
            fprintf(f, "%s\n", lines[i]);
        if (i + 1 == section_end && key_line < 0)
            fprintf(f, "%s=%s\n", key, value);
    }
    if (section_end < 0)
        fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    release(lines, n);
    fclose(f);
    return 1;
}
