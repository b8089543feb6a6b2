/*
 * Stand-in for the two INI functions of Windows' kernel32 that calderoServer/calderoClient (ServerBase) call
 * through [DllImport("kernel32")]: GetPrivateProfileString and WritePrivateProfileString. Mono reaches this
 * library through the <dllmap dll="kernel32" ...> of the program's .config. Strings arrive as UTF-8.
 * As on Windows: section and key names match without regard to case, spaces around names and values are
 * dropped, the default is returned when the file, section or key is absent, the value is cut to the buffer,
 * and writing creates the file, section or key as needed (a NULL value removes the key, a NULL key the section).
 * File paths may use '\' and any letter case, as on Windows.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Windows path -> existing Unix path: '\' becomes '/', each component is matched without regard to case. */
static void unix_path(const char *in, char *out, size_t size)
{
    char buf[4096], *part, *save = NULL;
    snprintf(buf, sizeof buf, "%s", in);
    for (char *p = buf; *p; p++) if (*p == '\\') *p = '/';
    out[0] = '\0';
    if (buf[0] == '/') snprintf(out, size, "/");
    for (part = strtok_r(buf, "/", &save); part; part = strtok_r(NULL, "/", &save)) {
        char dir[4096], *name = part;
        snprintf(dir, sizeof dir, "%s", out[0] ? out : ".");
        DIR *d = opendir(dir);
        struct dirent *e;
        if (d) {
            while ((e = readdir(d)) != NULL)
                if (strcmp(e->d_name, part) == 0) { name = part; break; }
                else if (strcasecmp(e->d_name, part) == 0) name = e->d_name;
        }
        size_t len = strlen(out);
        snprintf(out + len, size - len, "%s%s", (len && out[len - 1] != '/') ? "/" : "", name);
        if (d) closedir(d);
    }
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* Reads the whole file as lines; returns the count (0 when the file is missing). */
static int read_lines(const char *path, char ***lines)
{
    FILE *f = fopen(path, "rb");
    int n = 0, cap = 0;
    char line[4096];
    *lines = NULL;
    if (!f) return 0;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = '\0';
        if (n == cap) *lines = realloc(*lines, (cap = cap ? cap * 2 : 32) * sizeof(char *));
        (*lines)[n++] = strdup(line);
    }
    fclose(f);
    return n;
}

static int is_section(const char *line, const char *section)
{
    char buf[4096];
    snprintf(buf, sizeof buf, "%s", line);
    char *s = trim(buf);
    if (*s != '[') return 0;
    char *close = strchr(s, ']');
    if (!close) return 0;
    *close = '\0';
    return section == NULL || strcasecmp(trim(s + 1), section) == 0;
}

/* When line is "key=value" for this key, returns the value (in buf), else NULL. */
static char *key_value(const char *line, const char *key, char *buf, size_t size)
{
    snprintf(buf, size, "%s", line);
    char *eq = strchr(buf, '=');
    if (!eq) return NULL;
    *eq = '\0';
    if (strcasecmp(trim(buf), key) != 0) return NULL;
    return trim(eq + 1);
}

static void free_lines(char **lines, int n)
{
    for (int i = 0; i < n; i++) free(lines[i]);
    free(lines);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    char path[4096], buf[4096], **lines;
    const char *value = NULL;
    int n, i, in = 0;
    if (size <= 0) return 0;
    unix_path(file, path, sizeof path);
    n = read_lines(path, &lines);
    for (i = 0; i < n && !value; i++) {
        if (is_section(lines[i], NULL)) in = is_section(lines[i], section);
        else if (in) value = key_value(lines[i], key, buf, sizeof buf);
    }
    if (!value) {
        snprintf(buf, sizeof buf, "%s", def ? def : "");
        value = trim(buf);
    }
    size_t len = strlen(value);
    if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) { value++; len -= 2; }
    if (len > (size_t)size - 1) {
        len = size - 1;
        while (len > 0 && ((unsigned char)value[len] & 0xC0) == 0x80) len--; /* whole UTF-8 characters only */
    }
    memcpy(ret, value, len);
    ret[len] = '\0';
    free_lines(lines, n);
    return (int)len;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char path[4096], buf[4096], **lines;
    int n, i, in = 0, start = -1, end = -1, found = -1;
    if (!section) return 0;
    unix_path(file, path, sizeof path);
    n = read_lines(path, &lines);
    for (i = 0; i < n; i++) {
        if (is_section(lines[i], NULL)) {
            in = is_section(lines[i], section);
            if (in && start < 0) start = i;
        } else if (in) {
            if (lines[i][0] != '\0') end = i;
            if (key && found < 0 && key_value(lines[i], key, buf, sizeof buf)) found = i;
        }
    }
    if (start >= 0 && end < start) end = start;
    FILE *f = fopen(path, "wb");
    if (!f) { free_lines(lines, n); return 0; }
    for (i = 0; i < n; i++) {
        int skip = (key == NULL && start >= 0 && i >= start && i <= end) || (i == found && value == NULL);
        if (i == found && value != NULL) fprintf(f, "%s=%s\r\n", key, value);
        else if (!skip) fprintf(f, "%s\r\n", lines[i]);
        if (i == end && found < 0 && key && value) fprintf(f, "%s=%s\r\n", key, value);
    }
    if (start < 0 && key && value) fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    fclose(f);
    free_lines(lines, n);
    return 1;
}
